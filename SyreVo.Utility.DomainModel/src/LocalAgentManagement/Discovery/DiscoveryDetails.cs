/*
 * Groups the four discovery criteria, none marked Required, so any combination, including none,
 * passes annotation validation, and without ValidateObject the nested annotations aren't checked
 * from here.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Discovery
{
    [DataContract(Name = "discoveryDetails")]
    public class DiscoveryDetails
    {
        [DataMember(Name = "byDomain")]
        public ByDomain ByDomain { get; set; }

        [DataMember(Name = "byHostNames")]
        public ByHostNames ByHostNames { get; set; }

        [DataMember(Name = "byAddresses")]
        public ByAddresses ByAddresses { get; set; }

        [DataMember(Name = "byRangesAddresses")]
        public ByRangesAddresses ByRangesAddresses { get; set; }
    }
}
