using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// Gets or sets the AccountingGeneralCounter.
    /// </summary>
    //$*DataContract name==accounting_general_counter mappableName==AccountingGeneralCounter
    public class AccountingGeneralCounter
    {
        /// <summary>
        /// $read $write $mock Gets or sets the counter.
        /// </summary>
        /// <value>
        /// The counter.
        /// </value>
        //$*DataMember name==accounting_writing_counter
        [XmlElement("accounting_writing_counter")]
        public AccountingGeneralWriterCounter accounting_writing_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting reading counter.
        /// </summary>
        /// <value>
        /// The accounting reading counter.
        /// </value>
        //$*DataMember name==accounting_reading_counter
        [XmlElement("accounting_reading_counter")]
        public AccountingGeneralReadingCounter accounting_reading_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting fax counter.
        /// </summary>
        /// <value>
        /// The accounting fax counter.
        /// </value>
        //$*DataMember name==accounting_fax_counter
        [XmlElement("accounting_fax_counter")]
        public AccountingGeneralFaxCounter accounting_fax_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting extended.
        /// </summary>
        /// <value>
        /// The accounting extended.
        /// </value>
        //$*DataMember name==accounting_extended_counter
        [XmlElement("accounting_extended_counter")]
        public AccountingGeneralExtendedCounter accounting_extended_counter { get; set; }
    }
}
