/*
 * Request pairing a list of integer host ids with one HostCredentials value and a
 * GlobalCredentialsSetMode.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

using SyreVo.Utility.DomainModel.LocalAgentManagement.Authentication.Enums;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Authentication
{
    [DataContract(Name = "setCredentialsDetails")]
    public class SetCredentialsDetails
    {
        [DataMember(Name = "hostIds")]
        public IEnumerable<int> HostIds { get; set; }

        /// <summary>
        /// Has no ValidateObject attribute, so Validator doesn't check the nested HostCredentials
        /// annotations when validating this object.
        /// </summary>
        [DataMember(Name = "credentials")]
        public HostCredentials Credentials { get; set; }

        [DataMember(Name = "globalMode")]
        public GlobalCredentialsSetMode GlobalSetMode { get; set; }
    }
}
