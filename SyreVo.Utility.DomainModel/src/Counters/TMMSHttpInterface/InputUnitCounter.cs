/*
 * Three optional counters under input_unit_counter, for dp single-side, both-sides inversion and
 * both-sides simultaneity. Each is written only when non-null.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    public class InputUnitCounter
    {
        [XmlElement("dp_single_side_counter")]
        public uint? dp_single_side_counter { get; set; }

        [XmlElement("dp_both_sides_inversion_counter")]
        public uint? dp_both_sides_inversion_counter { get; set; }

        [XmlElement("dp_both_sides_simultaneity_counter")]
        public uint? dp_both_sides_simultaneity_counter { get; set; }

        /// <summary>
        /// The method name is ShouldSerialize followed by the exact property name; a mismatch means
        /// the serializer no longer consults it.
        /// </summary>
        public bool ShouldSerializedp_single_side_counter()
        {
            return dp_single_side_counter.HasValue;
        }

        public bool ShouldSerializedp_both_sides_inversion_counter()
        {
            return dp_both_sides_inversion_counter.HasValue;
        }

        public bool ShouldSerializedp_both_sides_simultaneity_counter()
        {
            return dp_both_sides_simultaneity_counter.HasValue;
        }
    }
}
