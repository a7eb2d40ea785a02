/*
 * Request carrying integer host ids for a credentials lookup; nothing here rejects a null or empty
 * list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Authentication
{
    [DataContract(Name = "getCredentialsDetails")]
    public class GetCredentialsDetails
    {
        [DataMember(Name = "hostIds")]
        public IEnumerable<int> HostIds { get; set; }
    }
}
