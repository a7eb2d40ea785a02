/*
 * Joins the wireless LAN on/off mode with the nested connection condition, in the same shape as
 * the Wi-Fi Direct information type.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class WirelessLANInformation
    {
        [XmlElement(ElementName = "wireless_lan_mode")]
        public OnOffType WirelessLANMode { get; set; }

        [XmlElement(ElementName = "wireless_lan_conditions")]
        public WirelessLANCondition WirelessLANCondition { get; set; }

        public WirelessLANInformation() { }
    }
}
