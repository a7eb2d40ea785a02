/*
 * Discovery over address ranges, where the RangesAddresses property serializes as ranges and each
 * item is a DiscoveryRange; [Required] rejects only a null sequence.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace OBROVIK.Utility.DomainModel.Discovery
{
    [DataContract(Name = "byRangesAddresses")]
    public class ByRangesAddresses
    {
        [DataMember(Name = "ranges")]
        [Required]
        public IEnumerable<DiscoveryRange> RangesAddresses { get; set; }
    }
}
