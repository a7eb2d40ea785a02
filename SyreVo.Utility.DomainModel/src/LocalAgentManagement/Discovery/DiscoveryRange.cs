/*
 * One address range given as start and end strings; Required rejects null, empty or
 * whitespace-only text, but nothing here checks address format or order.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Discovery
{
    [DataContract(Name = "discoveryRange")]
    public class DiscoveryRange
    {
        [DataMember(Name = "startIp")]
        [Required]
        public string StartIp { get; set; }

        [DataMember(Name = "endIp")]
        [Required]
        public string EndIp { get; set; }
    }
}
