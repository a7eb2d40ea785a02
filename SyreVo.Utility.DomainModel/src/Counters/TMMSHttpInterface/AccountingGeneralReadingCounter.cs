/*
 * Reads the accounting_reading_counter XML block into six scan counters. XmlSerializer fills each
 * one as an AccountingGeneralCounterType, whose nullable fields stay null when their elements are
 * absent.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// Gets or sets the AccountingGeneralReadingCounter.
    /// </summary>
    //$*DataContract name==accounting_reading_counter mappableName==AccountingGeneralReadingCounter
    public class AccountingGeneralReadingCounter
    {
        /// <summary>
        /// The XmlElement string, not the property name, binds each counter, so a changed string
        /// leaves that counter null after reading.
        /// </summary>
        [XmlElement("accounting_scan_total_counter")]
        public AccountingGeneralCounterType accounting_scan_total_counter { get; set; }

        [XmlElement("accounting_scan_copy_counter")]
        public AccountingGeneralCounterType accounting_scan_copy_counter { get; set; }

        [XmlElement("accounting_scan_fax_counter")]
        public AccountingGeneralCounterType accounting_scan_fax_counter { get; set; }

        [XmlElement("accounting_scan_email_counter")]
        public AccountingGeneralCounterType accounting_scan_email_counter { get; set; }

        [XmlElement("accounting_scan_net_counter")]
        public AccountingGeneralCounterType accounting_scan_net_counter { get; set; }

        /// <summary>
        /// A missing element leaves its property null, so callers must check each counter before
        /// reading its fields.
        /// </summary>
        [XmlElement("accounting_scan_usage_counter")]
        public AccountingGeneralCounterType accounting_scan_usage_counter { get; set; }
    }
}
