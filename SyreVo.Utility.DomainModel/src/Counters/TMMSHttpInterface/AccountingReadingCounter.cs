using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// Represents AccountingReadingCounter. 
    /// </summary>
    //$*DataContract name==accounting_reading_counter mappableName==AccountingReadingCounter
    public class AccountingReadingCounter
    {
        /// <summary>
        /// $read $write $mock Gets or sets the accounting_scan_fax_counter. 
        /// </summary>
        //$*DataMember name==accounting_scan_fax_counter
        [XmlElement("accounting_scan_fax_counter")]
        public uint? accounting_scan_fax_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_scan_fax_counter element.
        // If the element exists in XML response it's value is set to accounting_scan_fax_counter otherwise accounting_scan_fax_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_scan_fax_counter()
        {
            return this.accounting_scan_fax_counter.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting_scan_copy_counter. 
        /// </summary>
        //$*DataMember name==accounting_scan_copy_counter
        [XmlElement("accounting_scan_copy_counter")]
        public uint? accounting_scan_copy_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_scan_copy_counter element.
        // If the element exists in XML response it's value is set to accounting_scan_copy_counter otherwise accounting_scan_copy_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_scan_copy_counter()
        {
            return this.accounting_scan_copy_counter.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting_scan_other_counter. 
        /// </summary>
        //$*DataMember name==accounting_scan_other_counter
        [XmlElement("accounting_scan_other_counter")]
        public uint? accounting_scan_other_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_scan_other_counter element.
        // If the element exists in XML response it's value is set to accounting_scan_other_counter otherwise accounting_scan_other_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_scan_other_counter()
        {
            return this.accounting_scan_other_counter.HasValue;
        }
    }
}
