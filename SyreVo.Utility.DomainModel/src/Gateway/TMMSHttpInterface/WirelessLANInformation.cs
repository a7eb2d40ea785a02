/*
 * Pairs the wireless LAN on/off switch with its current condition. The switch is always written,
 * while a null condition produces no element.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class WirelessLANInformation
    {
        [XmlElement("wireless_lan_mode")]
        public OnOffType WirelessLANMode { get; set; }
        [XmlElement("wireless_lan_conditions")]
        public WirelessLANCondition WirelessLANCondition { get; set; }
    }
}
