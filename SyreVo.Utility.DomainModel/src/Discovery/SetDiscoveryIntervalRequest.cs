/*
 * Data contract carrying one discovery interval; it has no Name, so the contract takes the class
 * name.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Discovery {
    [DataContract]
    public class SetDiscoveryIntervalRequest {
        [DataMember(Name = "discoveryInterval")]
        public int DiscoveryInterval { get; set; }
    }
}
