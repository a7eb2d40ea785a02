/*
 * Optional counters for maintenance kits a to e under maintenance_counter. Each is a nullable uint
 * that XmlSerializer writes only when its ShouldSerialize companion returns true, that is, when it
 * holds a value.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    public class MaintenanceUnitCounter
    {
        /// <summary>
        /// On reading, an absent element leaves the property null.
        /// </summary>
        [XmlElement("maintenance_kit_a_counter")]
        public uint? maintenance_kit_a_counter { get; set; }

        [XmlElement("maintenance_kit_b_counter")]
        public uint? maintenance_kit_b_counter { get; set; }

        [XmlElement("maintenance_kit_c_counter")]
        public uint? maintenance_kit_c_counter { get; set; }

        [XmlElement("maintenance_kit_d_counter")]
        public uint? maintenance_kit_d_counter { get; set; }

        [XmlElement("maintenance_kit_e_counter")]
        public uint? maintenance_kit_e_counter { get; set; }

        /// <summary>
        /// A kit counter of 0 is still written, so zero and not reported stay distinct in the XML.
        /// </summary>
        public bool ShouldSerializemaintenance_kit_a_counter()
        {
            return maintenance_kit_a_counter.HasValue;
        }

        public bool ShouldSerializemaintenance_kit_b_counter()
        {
            return maintenance_kit_b_counter.HasValue;
        }

        public bool ShouldSerializemaintenance_kit_c_counter()
        {
            return maintenance_kit_c_counter.HasValue;
        }

        public bool ShouldSerializemaintenance_kit_d_counter()
        {
            return maintenance_kit_d_counter.HasValue;
        }

        public bool ShouldSerializemaintenance_kit_e_counter()
        {
            return maintenance_kit_e_counter.HasValue;
        }
    }
}
