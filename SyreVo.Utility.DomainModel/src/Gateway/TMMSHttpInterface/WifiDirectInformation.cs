/*
 * Pairs the Wi-Fi Direct on/off switch with its condition details. The switch is always written,
 * while null conditions produce no element.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class WifiDirectInformation
    {
        [XmlElement("wifi_direct_mode")]
        public OnOffType WifiDirectMode { get; set; }
        [XmlElement("wifi_direct_conditions")]
        public WifiDirectConditions WifiDirectConditions { get; set; }
    }
}
