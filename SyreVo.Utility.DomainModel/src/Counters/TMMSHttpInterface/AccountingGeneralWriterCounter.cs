using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// Gets or sets the AccountingGeneralWriterCounter.
    /// </summary>
    //$*DataContract name==accounting_writing_counter mappableName==AccountingGeneralWriterCounter
    public class AccountingGeneralWriterCounter
    {
        /// <summary>
        /// $read $write $mock Gets or sets the total_pages.
        /// </summary>
        //$*DataMember name==accounting_print_total_counter
        [XmlElement("accounting_print_total_counter")]
        public AccountingGeneralCounterType accounting_print_total_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingGeneralCounterType.
        /// </summary>
        //$*DataMember name==accounting_print_printer_counter
        [XmlElement("accounting_print_printer_counter")]
        public AccountingGeneralCounterType accounting_print_printer_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingGeneralCounterType.
        /// </summary>
        //$*DataMember name==accounting_print_copy_counter
        [XmlElement("accounting_print_copy_counter")]
        public AccountingGeneralCounterType accounting_print_copy_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingGeneralCounterType.
        /// </summary>
        //$*DataMember name==accounting_print_fax_counter
        [XmlElement("accounting_print_fax_counter")]
        public AccountingGeneralCounterType accounting_print_fax_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingGeneralCounterType.
        /// </summary>
        //$*DataMember name==accounting_print_other_counter
        [XmlElement("accounting_print_other_counter")]
        public AccountingGeneralCounterType accounting_print_other_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingGeneralCounterType.
        /// </summary>
        //$*DataMember name==accounting_print_large_counter
        [XmlElement("accounting_print_large_counter")]
        public AccountingGeneralCounterType accounting_print_large_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting.
        /// </summary>
        //$*DataMember name==accounting_print_usage_counter
        [XmlElement("accounting_print_usage_counter")]
        public AccountingGeneralCounterType accounting_print_usage_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingGeneralCounterType.
        /// </summary>
        //$*DataMember name==accounting_print_double_click_counter
        [XmlElement("accounting_print_double_click_counter")]
        public AccountingGeneralCounterType accounting_print_double_click_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingGeneralCounterType.
        /// </summary>
        //$*DataMember name==accounting_print_developments_counter
        [XmlElement("accounting_print_developments_counter")]
        public AccountingGeneralCounterType accounting_print_developments_counter { get; set; }
    }
}
