/*
 * Discovery over the local network, choosing the address families through useIpv4 and useIpv6.
 * [Required] cannot detect a missing bool, which already holds false, and the class also allows
 * both flags to be false.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace OBROVIK.Utility.DomainModel.Discovery
{
    [DataContract(Name = "byLocalNetwork")]
    public class ByLocalNetwork
    {
        [DataMember(Name = "useIpv4")]
        [Required]
        public bool UseIPv4 { get; set; }

        [DataMember(Name = "useIpv6")]
        [Required]
        public bool UseIPv6 { get; set; }
    }
}
