using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// Represents AccountingColorCoverageCounter.
    /// </summary>
    //$*DataContract name==account_color mappableName==AccountingColorCoverageCounter
    public class AccountingColorCoverageCounter
    {
        /// <summary>
        /// $read $write $mock Gets or sets AccountingColorCoverageCounterColor. 
        /// </summary>
        //$*DataMember name==full_color_copy
        [XmlElement("full_color_copy")]
        public AccountingColorCoverageCounterColor full_color_copy { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets AccountingColorCoverageCounterColor. 
        /// </summary>
        //$*DataMember name==color_printer
        [XmlElement("color_printer")]
        public AccountingColorCoverageCounterColor color_printer { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets AccountingColorCoveragePaperSizeCounter. 
        /// </summary>
        //$*DataMember name==size_counter
        [XmlElement("size_counter")]
        public AccountingColorCoveragePaperSizeCounter size_counter { get; set; }
    }
}
