/*
 * Discovery criterion with two IP-version flags; as plain bools they can't be null, so Required
 * accepts either value.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Discovery
{
    [DataContract(Name = "byDomain")]
    public class ByDomain
    {
        [DataMember(Name = "useIpv4")]
        [Required]
        public bool UseIPv4 { get; set; }

        [DataMember(Name = "useIpv6")]
        [Required]
        public bool UseIPv6 { get; set; }
    }
}
