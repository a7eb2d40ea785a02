/*
 * Data contract describing one discovery job. It holds a label and description, four members for
 * choosing addresses (local network, explicit addresses, ranges or imported addresses), the
 * required connection parameters, and flags for auto-registration and USB discovery.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Discovery;

namespace SyreVo.Utility.DomainModel.Discovery {
    [DataContract(Name = "discoveryDetails")]
    public class DiscoveryDetails {
        [DataMember(Name = "label")]
        public string Label { get; set; }

        [DataMember(Name = "byLocalNetwork")]
        public ByLocalNetwork ByLocalNetwork { get; set; }

        [DataMember(Name = "byAddresses")]
        public ByAddresses ByAddresses { get; set; }

        [DataMember(Name = "byRangesAddresses")]
        public ByRangesAddresses ByRangesAddresses { get; set; }

        [DataMember(Name = "byImportingAddresses")]
        public ByImportingAddresses ByImportingAddresses { get; set; }

        /// <summary>
        /// This is the DeviceConnectionParams type that CommunicationSettings.ToObrovikModel
        /// builds; Required holds only through attribute validation.
        /// </summary>
        [Required]
        [DataMember(Name = "connectionParams")]
        public DeviceConnectionParams DeviceConnectionParams { get; set; }

        [DataMember(Name = "autoRegistration")]
        public bool AutoRegistration { get; set; }

        /// <summary>
        /// Its wire name is discover_usb_device, in snake case, unlike the other members.
        /// </summary>
        [DataMember(Name = "discover_usb_device")]
        public bool DiscoverUSBDevice { get; set; }

        [DataMember(Name = "lastRefreshTime")]
        public long LastRefreshTime { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name = "discoveryId")]
        public string DiscoveryId { get; set; }

        [DataMember(Name = "addedTime")]
        public System.DateTime AddedTime { get; set; }
    }
}
