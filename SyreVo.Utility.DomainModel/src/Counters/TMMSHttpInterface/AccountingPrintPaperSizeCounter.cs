using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// Represents AccountingPrintPaperSizeCounter. 
    /// </summary>
    //$*DataContract name==accounting_paper_size_counter mappableName==AccountingPrintPaperSizeCounter
    public class AccountingPrintPaperSizeCounter
    {
        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_a3_counter
        [XmlElement("accounting_print_a3_counter")]
        public AccountingColorModeCounter accounting_print_a3_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_b4_counter
        [XmlElement("accounting_print_b4_counter")]
        public AccountingColorModeCounter accounting_print_b4_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_a4_counter
        [XmlElement("accounting_print_a4_counter")]
        public AccountingColorModeCounter accounting_print_a4_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_b5_counter
        [XmlElement("accounting_print_b5_counter")]
        public AccountingColorModeCounter accounting_print_b5_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_a5_counter
        [XmlElement("accounting_print_a5_counter")]
        public AccountingColorModeCounter accounting_print_a5_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_ledger_counter
        [XmlElement("accounting_print_ledger_counter")]
        public AccountingColorModeCounter accounting_print_ledger_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_folio_counter
        [XmlElement("accounting_print_folio_counter")]
        public AccountingColorModeCounter accounting_print_folio_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_legal_counter
        [XmlElement("accounting_print_legal_counter")]
        public AccountingColorModeCounter accounting_print_legal_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_letter_counter
        [XmlElement("accounting_print_letter_counter")]
        public AccountingColorModeCounter accounting_print_letter_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_statement_counter
        [XmlElement("accounting_print_statement_counter")]
        public AccountingColorModeCounter accounting_print_statement_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_other1_counter
        [XmlElement("accounting_print_other1_counter")]
        public AccountingColorModeCounter accounting_print_other1_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_other2_counter
        [XmlElement("accounting_print_other2_counter")]
        public AccountingColorModeCounter accounting_print_other2_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_banner1_counter
        [XmlElement("accounting_print_banner1_counter")]
        public AccountingColorModeCounter accounting_print_banner1_counter { get; set; }

        /// <summary>
        /// $read $write $mock Gets or sets the AccountingColorModeCounter. 
        /// </summary>
        //$*DataMember name==accounting_print_banner2_counter
        [XmlElement("accounting_print_banner2_counter")]
        public AccountingColorModeCounter accounting_print_banner2_counter { get; set; }
    }
}
