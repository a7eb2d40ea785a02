using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// Represents AccountingColorCoverageCounter. 
    /// </summary>
    //$*DataContract name==account_color mappableName==AccountingColorCoverageCounterColor
    public class AccountingColorCoverageCounterColor
    {
        /// <summary>
        /// $read $write $mock Gets or sets the high. 
        /// </summary>
        //$*DataMember name==high
        [XmlElement("high")]
        public uint? high { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the high element.
        // If the element exists in XML response it's value is set to high otherwise high is set to null

        /// <summary>
        /// $read $unit test only Determines whether the Serializehigh. 
        /// </summary>
        //$*Visibility name==high
        public bool ShouldSerializehigh()
        {
            return this.high.HasValue;
        }

        /// <summary> 
        /// $read $write $mock Gets or sets the middle. 
        /// </summary>
        //$*DataMember name==middle
        [XmlElement("middle")]
        public uint? middle { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the high element.
        // If the element exists in XML response it's value is set to middle otherwise middle is set to null

        /// <summary>
        /// $read $unit test only Determines whether the Serializemiddle. 
        /// </summary>
        //$*Visibility name==middle
        public bool ShouldSerializemiddle()
        {
            return this.middle.HasValue;
        }

        /// <summary> 
        /// $read $write $mock Gets or sets the low. 
        /// </summary>
        //$*DataMember name==low
        [XmlElement("low")]
        public uint low { get; set; }
    }
}
