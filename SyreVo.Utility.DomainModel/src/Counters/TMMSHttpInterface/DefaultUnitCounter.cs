/*
 * Sixteen optional unit life counters grouped under default_unit_counter: developer, drum and
 * charger counters in k, c, m and y variants, plus fuser, intermediate transfer, second transfer
 * and separate belt. Each property name equals its XML element name. Each has a ShouldSerialize
 * companion that XmlSerializer finds by appending the exact, case-sensitive property name, so
 * renaming a property without renaming its method makes the serializer stop consulting that
 * method.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    public class DefaultUnitCounter
    {
        /// <summary>
        /// Unsigned: on reading, negative or over-range text makes deserialization fail, and an
        /// absent element leaves the property null.
        /// </summary>
        [XmlElement("developer_k_counter")]
        public uint? developer_k_counter { get; set; }

        [XmlElement("developer_c_counter")]
        public uint? developer_c_counter { get; set; }

        [XmlElement("developer_m_counter")]
        public uint? developer_m_counter { get; set; }

        [XmlElement("developer_y_counter")]
        public uint? developer_y_counter { get; set; }

        [XmlElement("drum_k_counter")]
        public uint? drum_k_counter { get; set; }

        [XmlElement("drum_c_counter")]
        public uint? drum_c_counter { get; set; }

        [XmlElement("drum_m_counter")]
        public uint? drum_m_counter { get; set; }

        [XmlElement("drum_y_counter")]
        public uint? drum_y_counter { get; set; }

        /// <summary>
        /// The fuser, transfer and belt counters are single values with no k, c, m, y split.
        /// </summary>
        [XmlElement("fuser_counter")]
        public uint? fuser_counter { get; set; }

        [XmlElement("intermediate_transfer_counter")]
        public uint? intermediate_transfer_counter { get; set; }

        [XmlElement("second_transfer_counter")]
        public uint? second_transfer_counter { get; set; }

        [XmlElement("separate_belt_counter")]
        public uint? separate_belt_counter { get; set; }

        [XmlElement("charger_k_counter")]
        public uint? charger_k_counter { get; set; }

        [XmlElement("charger_c_counter")]
        public uint? charger_c_counter { get; set; }

        [XmlElement("charger_m_counter")]
        public uint? charger_m_counter { get; set; }

        [XmlElement("charger_y_counter")]
        public uint? charger_y_counter { get; set; }

        /// <summary>
        /// Each of the sixteen methods returns only HasValue, so zero counts are still written and
        /// only missing readings are dropped.
        /// </summary>
        public bool ShouldSerializedeveloper_k_counter()
        {
            return developer_k_counter.HasValue;
        }

        public bool ShouldSerializedeveloper_c_counter()
        {
            return developer_c_counter.HasValue;
        }

        public bool ShouldSerializedeveloper_m_counter()
        {
            return developer_m_counter.HasValue;
        }

        public bool ShouldSerializedeveloper_y_counter()
        {
            return developer_y_counter.HasValue;
        }

        public bool ShouldSerializedrum_k_counter()
        {
            return drum_k_counter.HasValue;
        }

        public bool ShouldSerializedrum_c_counter()
        {
            return drum_c_counter.HasValue;
        }

        public bool ShouldSerializedrum_m_counter()
        {
            return drum_m_counter.HasValue;
        }

        public bool ShouldSerializedrum_y_counter()
        {
            return drum_y_counter.HasValue;
        }

        public bool ShouldSerializefuser_counter()
        {
            return fuser_counter.HasValue;
        }

        public bool ShouldSerializeintermediate_transfer_counter()
        {
            return intermediate_transfer_counter.HasValue;
        }

        public bool ShouldSerializesecond_transfer_counter()
        {
            return second_transfer_counter.HasValue;
        }

        public bool ShouldSerializeseparate_belt_counter()
        {
            return separate_belt_counter.HasValue;
        }

        /// <summary>
        /// The charger group repeats the same k, c, m, y split used by developer and drum.
        /// </summary>
        public bool ShouldSerializecharger_k_counter()
        {
            return charger_k_counter.HasValue;
        }

        public bool ShouldSerializecharger_c_counter()
        {
            return charger_c_counter.HasValue;
        }

        public bool ShouldSerializecharger_m_counter()
        {
            return charger_m_counter.HasValue;
        }

        public bool ShouldSerializecharger_y_counter()
        {
            return charger_y_counter.HasValue;
        }
    }
}
