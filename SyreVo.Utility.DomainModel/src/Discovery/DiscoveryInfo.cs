/*
 * Short data-contract summary of a discovery job: job name, label and last refresh time. The
 * refresh time is a long with no unit stated here.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Discovery {
    [DataContract(Name = "discoveryInfo")]
    public class DiscoveryInfo {
        [DataMember(Name = "jobName")]
        public string JobName { get; set; }

        [DataMember(Name = "label")]
        public string Label { get; set; }

        [DataMember(Name = "lastRefreshTime")]
        public long LastRefreshTime { get; set; }
    }
}
