/*
 * Describes one memory device: its type, maximum and used sizes expressed in the given unit, and
 * write protection.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class MemoryDeviceInformation
    {
        [XmlElement("type")]
        public MemoryDeviceType Type { get; set; }

        /// <summary>
        /// Plain values with no ShouldSerialize methods, so all five elements are always written,
        /// zeros included.
        /// </summary>
        [XmlElement("max_size")]
        public int MaxSize { get; set; }

        [XmlElement("used_size")]
        public int UsedSize { get; set; }

        [XmlElement("unit")]
        public MemoryDeviceUnitType Unit { get; set; }

        [XmlElement("write_protect")]
        public OnOffType WriteProtect { get; set; }
    }
}
