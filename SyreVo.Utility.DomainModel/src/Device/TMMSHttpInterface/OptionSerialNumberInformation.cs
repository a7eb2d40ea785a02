/*
 * Pairs an option device type with its serial number, read from the type and serial_number
 * elements. The type is always written.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class OptionSerialNumberInformation
    {
        [XmlElement("type")]
        public OptionDeviceType OptionDeviceType { get; set; }

        [XmlElement("serial_number")]
        public string SerialNumber { get; set; }
    }
}
