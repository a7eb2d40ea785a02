/*
 * Pairs a DiscoveryScopeType with a maximum target count; MaxTargetSize is a plain int, so it is
 * written as 0 when never set.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class DiscoveryScope
    {
        [XmlElement("discovery_scope")]
        public DiscoveryScopeType ScopeType { get; set; }
        [XmlElement("max_target_size")]
        public int MaxTargetSize { get; set; }
    }
}
