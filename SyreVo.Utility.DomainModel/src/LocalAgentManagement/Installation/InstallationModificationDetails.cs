/*
 * Request listing target hosts by string id, unlike the integer ids used in the credentials
 * requests.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Installation
{
    [DataContract(Name = "modificationDetails")]
    public class InstallationModificationDetails
    {
        [DataMember(Name = "hostIds")]
        public IEnumerable<string> HostIds { get; set; }
    }
}
