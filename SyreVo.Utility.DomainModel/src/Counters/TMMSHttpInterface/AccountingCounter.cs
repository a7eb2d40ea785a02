using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// Represents Accounting Counter. 
    /// </summary>
    //$*Class
    public class AccountingCounter
    {
        /// <summary>
        /// Gets or sets the accounting print total counter.
        /// </summary>
        /// <value>
        /// The accounting print total counter.
        /// </value>
        //$*DataMember name==accounting_print_total_counter
        [XmlElement("accounting_print_total_counter")]
        public AccountingPrintTotalCounter AccountingPrintTotalCounter { get; set; }

        /// <summary>
        /// Gets or sets the accounting writing counter.
        /// </summary>
        /// <value>
        /// The accounting writing counter.
        /// </value>
        //$*DataMember name==accounting_writing_counter
        [XmlElement("accounting_writing_counter")]
        public AccountingWritingCounter AccountingWritingCounter { get; set; }

        /// <summary>
        /// Gets or sets the accounting reading counter.
        /// </summary>
        /// <value>
        /// The accounting reading counter.
        /// </value>
        //$*DataMember name==accounting_reading_counter
        [XmlElement("accounting_reading_counter")]
        public AccountingReadingCounter AccountingReadingCounter { get; set; }

        /// <summary>
        /// Gets or sets the accounting print paper size counter.
        /// </summary>
        /// <value>
        /// The accounting print paper size counter.
        /// </value>
        //$*DataMember name==accounting_paper_size_counter
        [XmlElement("accounting_paper_size_counter")]
        public AccountingPrintPaperSizeCounter AccountingPrintPaperSizeCounter { get; set; }

        /// <summary>
        /// Gets or sets the accounting color coverage counter.
        /// </summary>
        /// <value>
        /// The accounting color coverage counter.
        /// </value>
        //$*DataMember name==accounting_color_coverage_counter
        [XmlElement("accounting_color_coverage_counter")]
        public AccountingColorCoverageCounter AccountingColorCoverageCounter { get; set; }
    }
}
