/*
 * Discovery criterion listing host names as strings; Required rejects a null list but lets an
 * empty one through.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Discovery
{
    [DataContract(Name = "byHostNames")]
    public class ByHostNames
    {
        [DataMember(Name = "hostNames")]
        [Required]
        public IEnumerable<string> HostNames { get; set; }
    }
}
