using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// Gets or sets the AccountingColorModeCounter. 
    /// </summary>
    //$*DataContract name==accounting_print_a3_counter mappableName==AccountingColorModeCounter
    public class AccountingColorModeCounter
    {
        /// <summary>
        /// $read $write $mock Gets or sets the color. 
        /// </summary>
        //$*DataMember name==color
        [XmlElement("color")]
        public uint? color { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the color element.
        // If the element exists in XML response it's value is set to color otherwise color is set to null
        /// <summary>
        /// $read $unit test only Determines whether the Serializecolor. 
        /// </summary>
        //$*Visibility name==color
        public bool ShouldSerializecolor()
        {
            return this.color.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the single_color. 
        /// </summary>
        //$*DataMember name==single_color
        [XmlElement("single_color")]
        public uint? single_color { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the single_color element.
        // If the element exists in XML response it's value is set to single_color otherwise single_color is set to null
        /// <summary>
        /// $read $unit test only Determines whether the Serializesingle_color. 
        /// </summary>
        //$*Visibility name==single_color
        public bool ShouldSerializesingle_color()
        {
            return this.single_color.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the black_and_white. 
        /// </summary>
        //$*DataMember name==black_and_white
        [XmlElement("black_and_white")]
        public uint black_and_white { get; set; }
    }
}
