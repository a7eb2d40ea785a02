/*
 * Describes one discovered device by id, serial number, type and a gateway proxy on/off flag. The
 * two enum fields are non-nullable, so both are always written.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class DiscoveredDevice
    {
        [XmlElement("device_id")]
        public string DeviceId { get; set; }

        [XmlElement("serial_number")]
        public string SerialNumber { get; set; }

        [XmlElement("device_type")]
        public DeviceType DeviceType { get; set; }

        [XmlElement("gateway_proxy")]
        public OnOffType GatewayProxy { get; set; }
    }
}
