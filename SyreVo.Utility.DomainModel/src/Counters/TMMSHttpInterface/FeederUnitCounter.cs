/*
 * Optional counters for the mpt source, seven cass sources numbered 1 to 7, duplex and lpf, ten in
 * all. Each is a nullable uint paired with a ShouldSerialize method, so only the counters the
 * device reported are written. XmlSerializer pairs property and method by exact name, so both must
 * change together.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    public class FeederUnitCounter
    {
        [XmlElement("mpt_counter")]
        public uint? mpt_counter { get; set; }

        /// <summary>
        /// cass_1 to cass_7 are separate fixed properties; an eighth source would need a new
        /// property, element name and ShouldSerialize method.
        /// </summary>
        [XmlElement("cass_1_counter")]
        public uint? cass_1_counter { get; set; }

        [XmlElement("cass_2_counter")]
        public uint? cass_2_counter { get; set; }

        [XmlElement("cass_3_counter")]
        public uint? cass_3_counter { get; set; }

        [XmlElement("cass_4_counter")]
        public uint? cass_4_counter { get; set; }

        [XmlElement("cass_5_counter")]
        public uint? cass_5_counter { get; set; }

        [XmlElement("cass_6_counter")]
        public uint? cass_6_counter { get; set; }

        [XmlElement("cass_7_counter")]
        public uint? cass_7_counter { get; set; }

        [XmlElement("duplex_counter")]
        public uint? duplex_counter { get; set; }

        [XmlElement("lpf_counter")]
        public uint? lpf_counter { get; set; }

        /// <summary>
        /// With mpt_counter = 120 and cass_3_counter null, the output holds
        /// &lt;mpt_counter&gt;120&lt;/mpt_counter&gt; and no cass_3_counter element.
        /// </summary>
        public bool ShouldSerializempt_counter()
        {
            return mpt_counter.HasValue;
        }

        public bool ShouldSerializecass_1_counter()
        {
            return cass_1_counter.HasValue;
        }

        public bool ShouldSerializecass_2_counter()
        {
            return cass_2_counter.HasValue;
        }

        public bool ShouldSerializecass_3_counter()
        {
            return cass_3_counter.HasValue;
        }

        public bool ShouldSerializecass_4_counter()
        {
            return cass_4_counter.HasValue;
        }

        public bool ShouldSerializecass_5_counter()
        {
            return cass_5_counter.HasValue;
        }

        public bool ShouldSerializecass_6_counter()
        {
            return cass_6_counter.HasValue;
        }

        public bool ShouldSerializecass_7_counter()
        {
            return cass_7_counter.HasValue;
        }

        public bool ShouldSerializeduplex_counter()
        {
            return duplex_counter.HasValue;
        }

        public bool ShouldSerializelpf_counter()
        {
            return lpf_counter.HasValue;
        }
    }
}
