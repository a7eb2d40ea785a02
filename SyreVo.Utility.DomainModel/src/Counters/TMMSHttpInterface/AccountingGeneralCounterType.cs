using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    public class AccountingGeneralCounterType
    {
        [XmlElement("total")]
        public uint? total { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the total element.
        // If the element exists in XML response it's value is set to total otherwise total is set to null
        public bool ShouldSerializetotal()
        {
            return this.total.HasValue;
        }

        [XmlElement("black_and_white")]
        public uint? black_and_white { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the black_and_white element.
        // If the element exists in XML response it's value is set to black_and_white otherwise black_and_white is set to null
        public bool ShouldSerializeblack_and_white()
        {
            return this.black_and_white.HasValue;
        }

        [XmlElement("color_total")]
        public uint? color_total { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the color_total element.
        // If the element exists in XML response it's value is set to color_total otherwise color_total is set to null
        public bool ShouldSerializecolor_total()
        {
            return this.color_total.HasValue;
        }

        [XmlElement("full_color")]
        public uint? full_color { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the full_color element.
        // If the element exists in XML response it's value is set to full_color otherwise full_color is set to null
        public bool ShouldSerializefull_color()
        {
            return this.full_color.HasValue;
        }

        [XmlElement("two_color")]
        public uint? two_color { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the two_color element.
        // If the element exists in XML response it's value is set to two_color otherwise two_color is set to null
        public bool ShouldSerializetwo_color()
        {
            return this.two_color.HasValue;
        }

        [XmlElement("single_color")]
        public uint? single_color { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the single_color element.
        // If the element exists in XML response it's value is set to single_color otherwise single_color is set to null
        public bool ShouldSerializesingle_color()
        {
            return this.single_color.HasValue;
        }

        [XmlElement("duplex")]
        public uint? duplex { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the duplex element.
        // If the element exists in XML response it's value is set to duplex otherwise duplex is set to null
        public bool ShouldSerializeduplex()
        {
            return this.duplex.HasValue;
        }
    }
}
