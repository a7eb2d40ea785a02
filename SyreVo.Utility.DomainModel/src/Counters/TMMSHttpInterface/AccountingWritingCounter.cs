using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// Represents AccountingWritingCounter. 
    /// </summary>
    //$*DataContract name==accounting_writing_counter mappableName==AccountingWritingCounter
    public class AccountingWritingCounter
    {
        /// <summary>
        /// $read $write $mock Gets or sets the accounting_print_fullcolor_copy_counter. 
        /// </summary>
        //$*DataMember name==accounting_print_fullcolor_copy_counter
        [XmlElement("accounting_print_fullcolor_copy_counter")]
        public uint? accounting_print_fullcolor_copy_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_print_fullcolor_copy_counter element.
        // If the element exists in XML response it's value is set to accounting_print_fullcolor_copy_counter otherwise accounting_print_fullcolor_copy_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_print_fullcolor_copy_counter()
        {
            return this.accounting_print_fullcolor_copy_counter.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting_print_single_color_copy_counter.
        /// </summary>
        //$*DataMember name==accounting_print_single_color_copy_counter
        [XmlElement("accounting_print_single_color_copy_counter")]
        public uint? accounting_print_single_color_copy_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_print_single_color_copy_counter element.
        // If the element exists in XML response it's value is set to accounting_print_single_color_copy_counter otherwise accounting_print_single_color_copy_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_print_single_color_copy_counter()
        {
            return this.accounting_print_single_color_copy_counter.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting_print_color_printer_counter.
        /// </summary>
        //$*DataMember name==accounting_print_color_printer_counter
        [XmlElement("accounting_print_color_printer_counter")]
        public uint? accounting_print_color_printer_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_print_color_printer_counter element.
        // If the element exists in XML response it's value is set to accounting_print_color_printer_counter otherwise accounting_print_color_printer_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_print_color_printer_counter()
        {
            return this.accounting_print_color_printer_counter.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting_print_black_and_white_copy_counter.
        /// </summary>
        //$*DataMember name==accounting_print_black_and_white_copy_counter
        [XmlElement("accounting_print_black_and_white_copy_counter")]
        public uint? accounting_print_black_and_white_copy_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_print_black_and_white_copy_counter element.
        // If the element exists in XML response it's value is set to accounting_print_black_and_white_copy_counter otherwise accounting_print_black_and_white_copy_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_print_black_and_white_copy_counter()
        {
            return this.accounting_print_black_and_white_copy_counter.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting_print_black_and_white_printer_counter.
        /// </summary>
        //$*DataMember name==accounting_print_black_and_white_printer_counter
        [XmlElement("accounting_print_black_and_white_printer_counter")]
        public uint? accounting_print_black_and_white_printer_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_print_black_and_white_printer_counter element.
        // If the element exists in XML response it's value is set to accounting_print_black_and_white_printer_counter otherwise accounting_print_black_and_white_printer_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_print_black_and_white_printer_counter()
        {
            return this.accounting_print_black_and_white_printer_counter.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting_print_black_and_white_fax_counter.
        /// </summary>
        //$*DataMember name==accounting_print_black_and_white_fax_counter
        [XmlElement("accounting_print_black_and_white_fax_counter")]
        public uint? accounting_print_black_and_white_fax_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_print_black_and_white_fax_counter element.
        // If the element exists in XML response it's value is set to accounting_print_black_and_white_fax_counter otherwise accounting_print_black_and_white_fax_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_print_black_and_white_fax_counter()
        {
            return this.accounting_print_black_and_white_fax_counter.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting_print_duplex_1sided_counter.
        /// </summary>
        //$*DataMember name==accounting_print_duplex_1sided_counter
        [XmlElement("accounting_print_duplex_1sided_counter")]
        public uint? accounting_print_duplex_1sided_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_print_duplex_1sided_counter element.
        // If the element exists in XML response it's value is set to accounting_print_duplex_1sided_counter otherwise accounting_print_duplex_1sided_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_print_duplex_1sided_counter()
        {
            return this.accounting_print_duplex_1sided_counter.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting_print_duplex_2sided_counter.
        /// </summary>
        //$*DataMember name==accounting_print_duplex_2sided_counter
        [XmlElement("accounting_print_duplex_2sided_counter")]
        public uint? accounting_print_duplex_2sided_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_print_duplex_2sided_counter element.
        // If the element exists in XML response it's value is set to accounting_print_duplex_2sided_counter otherwise accounting_print_duplex_2sided_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_print_duplex_2sided_counter()
        {
            return this.accounting_print_duplex_2sided_counter.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting_print_combine_none_counter.
        /// </summary>
        //$*DataMember name==accounting_print_combine_none_counter
        [XmlElement("accounting_print_combine_none_counter")]
        public uint? accounting_print_combine_none_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_print_combine_none_counter element.
        // If the element exists in XML response it's value is set to accounting_print_combine_none_counter otherwise accounting_print_combine_none_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_print_combine_none_counter()
        {
            return this.accounting_print_combine_none_counter.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting_print_combine_2in1_counter.
        /// </summary>
        //$*DataMember name==accounting_print_combine_2in1_counter
        [XmlElement("accounting_print_combine_2in1_counter")]
        public uint? accounting_print_combine_2in1_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_print_combine_2in1_counter element.
        // If the element exists in XML response it's value is set to accounting_print_combine_2in1_counter otherwise accounting_print_combine_2in1_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_print_combine_2in1_counter()
        {
            return this.accounting_print_combine_2in1_counter.HasValue;
        }

        /// <summary>
        /// $read $write $mock Gets or sets the accounting_print_combine_4in1_counter.
        /// </summary>
        //$*DataMember name==accounting_print_combine_4in1_counter
        [XmlElement("accounting_print_combine_4in1_counter")]
        public uint? accounting_print_combine_4in1_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the accounting_print_combine_4in1_counter element.
        // If the element exists in XML response it's value is set to accounting_print_combine_4in1_counter otherwise accounting_print_combine_4in1_counter is set to null
        /// <summary>
        /// $unit test only $read
        /// </summary>
        public bool ShouldSerializeaccounting_print_combine_4in1_counter()
        {
            return this.accounting_print_combine_4in1_counter.HasValue;
        }
    }
}
