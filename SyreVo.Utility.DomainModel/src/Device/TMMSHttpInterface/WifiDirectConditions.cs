/*
 * Describes a Wi-Fi Direct group's current settings as read from XML. Security is parsed as an
 * enum and channel must parse as an integer. Repeated connected_client elements sit directly under
 * the parent and are collected into the client list.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class WifiDirectConditions
    {
        [XmlElement(ElementName = "device_name")]
        public string DeviceName { get; set; }

        [XmlElement(ElementName = "ssid")]
        public string SSID { get; set; }

        [XmlElement(ElementName = "security")]
        public WirelessLANSecurityType Security { get; set; }

        [XmlElement(ElementName = "pre_shared_key")]
        public string PreSharedKey { get; set; }

        [XmlElement(ElementName = "channel")]
        public int Channel { get; set; }

        [XmlElement(ElementName = "connected_client")]
        public List<WifiDirectConnectedClient> ConnectedClient { get; set; }

        public WifiDirectConditions() { }
    }
}
