/*
 * Seven optional finishing counters under stacker_unit_counter: finisher, punch, staple, booklet,
 * finisher main tray, double fold and triple fold. Each is a nullable uint written only when its
 * ShouldSerialize companion sees a value, so the XML lists just the counters the device reported.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    public class StackerUnitCounter
    {
        [XmlElement("finisher_counter")]
        public uint? finisher_counter { get; set; }

        [XmlElement("punch_counter")]
        public uint? punch_counter { get; set; }

        [XmlElement("staple_counter")]
        public uint? staple_counter { get; set; }

        [XmlElement("booklet_counter")]
        public uint? booklet_counter { get; set; }

        [XmlElement("finisher_main_tray_counter")]
        public uint? finisher_main_tray_counter { get; set; }

        /// <summary>
        /// On reading, a missing element leaves the property null.
        /// </summary>
        [XmlElement("double_fold_counter")]
        public uint? double_fold_counter { get; set; }

        [XmlElement("triple_fold_counter")]
        public uint? triple_fold_counter { get; set; }

        /// <summary>
        /// With staple_counter = 0 and punch_counter null,
        /// &lt;staple_counter&gt;0&lt;/staple_counter&gt; is written and punch_counter is absent.
        /// </summary>
        public bool ShouldSerializefinisher_counter()
        {
            return finisher_counter.HasValue;
        }

        public bool ShouldSerializepunch_counter()
        {
            return punch_counter.HasValue;
        }

        public bool ShouldSerializestaple_counter()
        {
            return staple_counter.HasValue;
        }

        public bool ShouldSerializebooklet_counter()
        {
            return booklet_counter.HasValue;
        }

        public bool ShouldSerializefinisher_main_tray_counter()
        {
            return finisher_main_tray_counter.HasValue;
        }

        public bool ShouldSerializedouble_fold_counter()
        {
            return double_fold_counter.HasValue;
        }

        public bool ShouldSerializetriple_fold_counter()
        {
            return triple_fold_counter.HasValue;
        }
    }
}
