/*
 * Joins the Wi-Fi Direct on/off mode with its detailed conditions; the conditions are a nested
 * object and stay null when the XML omits that element.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class WifiDirectInformation
    {
        [XmlElement(ElementName = "wifi_direct_mode")]
        public OnOffType WifiDirectMode { get; set; }

        [XmlElement(ElementName = "wifi_direct_conditions")]
        public WifiDirectConditions WifiDirectConditions { get; set; }

        public WifiDirectInformation() { }
    }
}
