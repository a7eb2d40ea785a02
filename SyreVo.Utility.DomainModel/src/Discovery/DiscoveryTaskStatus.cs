/*
 * Extends DiscoveryStatus with registration results: whether registration is required, and counts
 * of newly and previously registered devices. The contract name is discoveryStatus, not the class
 * name.
 */
using System.Runtime.Serialization;
using OBROVIK.Utility.DomainModel.Discovery;

namespace SyreVo.Utility.DomainModel.Discovery {
    [DataContract(Name = "discoveryStatus")]
    public class DiscoveryTaskStatus : DiscoveryStatus {
        [DataMember(Name = "isRegistrationRequired")]
        public bool IsRegistrationRequired { get; set; }

        [DataMember(Name = "newlyRegistered")]
        public int NewlyRegistered { get; set; }

        [DataMember(Name = "previouslyRegistered")]
        public int PreviouslyRegistered { get; set; }
    }
}
