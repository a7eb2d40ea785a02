/*
 * Holds one client attached to a Wi-Fi Direct group: its MAC address and device name, both kept as
 * unparsed text.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class WifiDirectConnectedClient
    {
        [XmlElement(ElementName = "client_mac_address")]
        public string ClientMACAddress { get; set; }

        [XmlElement(ElementName = "client_device_name")]
        public string ClientDeviceName { get; set; }

        public WifiDirectConnectedClient() { }
    }
}
