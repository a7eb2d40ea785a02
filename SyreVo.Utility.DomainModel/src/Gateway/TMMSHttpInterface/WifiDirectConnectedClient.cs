/*
 * Identifies one client connected over Wi-Fi Direct by its MAC address and device name strings.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class WifiDirectConnectedClient
    {
        [XmlElement("client_mac_address")]
        public string ClientMACAddress { get; set; }
        [XmlElement("client_device_name")]
        public string ClientDeviceName { get; set; }
    }
}
