/*
 * Total and color life counters for a device, each omitted from the XML while null through its
 * lower-case-named ShouldSerialize method.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    public class DeviceLifeCounter
    {
        [XmlElement("counter")]
        public uint? counter { get; set; }

        [XmlElement("color_counter")]
        public uint? color_counter { get; set; }

        public bool ShouldSerializecounter()
        {
            return counter.HasValue;
        }

        public bool ShouldSerializecolor_counter()
        {
            return color_counter.HasValue;
        }
    }
}
