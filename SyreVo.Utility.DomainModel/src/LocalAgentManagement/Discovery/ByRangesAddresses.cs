/*
 * Discovery criterion holding a list of start/end ranges; Required rejects a null list but lets an
 * empty one through.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Discovery
{
    [DataContract(Name = "byRangesAddresses")]
    public class ByRangesAddresses
    {
        [DataMember(Name = "ranges")]
        [Required]
        public IEnumerable<DiscoveryRange> RangesAddresses { get; set; }
    }
}
