/*
 * Data contract for a discovery task. Each entry pairs a DiscoveryDetails with its list of target
 * strings, and the contract also carries job ids and a DiscoveryType.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using OBROVIK.Utility.DomainModel.Discovery.Enums;

namespace SyreVo.Utility.DomainModel.Discovery {
    [DataContract(Name = "discoveryTaskRequest")]
    public class DiscoveryTaskRequest {
        [DataMember(Name = "discoveryDetailsToTargets")]
        public List<KeyValuePair<DiscoveryDetails, List<string>>> DiscoveryDetailsToTargets { get; set; }

        /// <summary>
        /// Serialized as jobId even though it holds a list.
        /// </summary>
        [DataMember(Name = "jobId")]
        public List<string> JobIds { get; set; }
        [DataMember(Name = "discoveryType")]
        public DiscoveryType DiscoveryType { get; set; }
    }
}
