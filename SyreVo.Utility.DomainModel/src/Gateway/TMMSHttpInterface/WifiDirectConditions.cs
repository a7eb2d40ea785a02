/*
 * Describes Wi-Fi Direct conditions: device name, SSID, security type, pre-shared key, channel and
 * the connected clients, each client written as a repeated connected_client element. Channel is a
 * plain int, written as 0 when unset.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class WifiDirectConditions
    {
        [XmlElement("device_name")]
        public string DeviceName { get; set; }
        [XmlElement("ssid")]
        public string SSID { get; set; }
        [XmlElement("security")]
        public WirelessLANSecurityType Security { get; set; }
        [XmlElement("pre_shared_key")]
        public string PreSharedKey { get; set; }
        [XmlElement("channel")]
        public int Channel { get; set; }
        [XmlElement("connected_client")]
        public List<WifiDirectConnectedClient> ConnectedClient { get; set; }
    }
}
