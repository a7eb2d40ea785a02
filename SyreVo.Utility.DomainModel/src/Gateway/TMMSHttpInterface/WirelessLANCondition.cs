/*
 * Reports wireless LAN connection status, SSID, security type, channel and rssi. The rssi value is
 * kept as a raw string, so no numeric range is enforced, while Channel is an int written as 0 when
 * unset.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class WirelessLANCondition
    {
        [XmlElement("connection_status")]
        public WirelessLANConnectionStatusType ConnectionStatus { get; set; }
        [XmlElement("ssid")]
        public string SSID { get; set; }
        [XmlElement("security")]
        public WirelessLANSecurityType Security { get; set; }
        [XmlElement("channel")]
        public int Channel { get; set; }
        [XmlElement("rssi")]
        public string rssi { get; set; }
    }
}
