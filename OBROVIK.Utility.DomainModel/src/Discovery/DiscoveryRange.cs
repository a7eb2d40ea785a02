/*
 * One discovery range given as startIp and endIp strings; the class neither parses them nor checks
 * their order, and [Required] rejects null, empty or whitespace-only values.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace OBROVIK.Utility.DomainModel.Discovery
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
