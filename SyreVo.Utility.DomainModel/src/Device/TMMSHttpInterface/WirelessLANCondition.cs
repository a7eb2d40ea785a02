/*
 * Reports the state of the wireless LAN link as read from XML. Connection status and security are
 * enums and channel is an integer, but SSID and rssi stay text, so the signal strength arrives
 * unparsed and must be converted before any numeric use.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class WirelessLANCondition
    {
        [XmlElement(ElementName = "connection_status")]
        public WirelessLANConnectionStatusType ConnectionStatus { get; set; }

        [XmlElement(ElementName = "ssid")]
        public string SSID { get; set; }

        [XmlElement(ElementName = "security")]
        public WirelessLANSecurityType Security { get; set; }

        [XmlElement(ElementName = "channel")]
        public int Channel { get; set; }

        [XmlElement(ElementName = "rssi")]
        public string rssi { get; set; }

        public WirelessLANCondition() { }
    }
}
