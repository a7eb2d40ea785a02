/*
 * Aggregates a device's network state: ether mode, host name, nested IPV4, IPV6, wireless LAN and
 * Wi-Fi Direct blocks, and interface type. Nested blocks left null produce no element. The two
 * nullable enums are omitted when unset through their ShouldSerialize methods.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class NetworkInformation
    {
        [XmlElement("ether_mode")]
        public EtherModeType? EtherMode { get; set; }
        [XmlElement("host_name")]
        public string HostName { get; set; }
        [XmlElement("ipv4")]
        public IPV4 IPV4 { get; set; }

        [XmlElement("ipv6")]
        public IPV6 IPV6 { get; set; }

        [XmlElement("network_interface_type")]
        public NetworkInterfaceType? NetworkInterfaceType { get; set; }

        [XmlElement("wireless_lan_information")]
        public WirelessLANInformation WirelessLANInformation { get; set; }

        [XmlElement("wifi_direct_information")]
        public WifiDirectInformation WifiDirectInformation { get; set; }

        /// <summary>
        /// The order of these methods does not matter, because XmlSerializer matches them to
        /// properties by name.
        /// </summary>
        public bool ShouldSerializeNetworkInterfaceType()
        {
            return NetworkInterfaceType.HasValue;
        }
        public bool ShouldSerializeEtherMode()
        {
            return EtherMode.HasValue;
        }
    }
}
