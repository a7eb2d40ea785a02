using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    /// <summary>
    /// Gets or sets the AccountingGeneralExtendedCounter.
    /// </summary>
    //$*DataContract name==accounting_extended_counter mappableName==AccountingGeneralExtendedCounter
    public class AccountingGeneralExtendedCounter
    {
        [XmlElement("accounting_print_configration_counter")]
        public uint? accounting_print_configration_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the prints_configuration element.
        // If the element exists in XML response it's value is set to prints_configuration otherwise prints_configuration is set to null
        public bool ShouldSerializeaccounting_print_configration_counter()
        {
            return this.accounting_print_configration_counter.HasValue;
        }

        [XmlElement("accounting_print_stapled_sets_counter")]
        public uint? accounting_print_stapled_sets_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the stapled_sets element.
        // If the element exists in XML response it's value is set to stapled_sets otherwise stapled_sets is set to null
        public bool ShouldSerializeaccounting_print_stapled_sets_counter()
        {
            return this.accounting_print_stapled_sets_counter.HasValue;
        }

        [XmlElement("accounting_print_linear_feet_counter")]
        public uint? accounting_print_linear_feet_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the linear_feet element.
        // If the element exists in XML response it's value is set to linear_feet otherwise linear_feet is set to null
        public bool ShouldSerializeaccounting_print_linear_feet_counter()
        {
            return this.accounting_print_linear_feet_counter.HasValue;
        }

        [XmlElement("accounting_print_level1_pages_counter")]
        public uint? accounting_print_level1_pages_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the level1_pages element.
        // If the element exists in XML response it's value is set to level1_pages otherwise level1_pages is set to null
        public bool ShouldSerializeaccounting_print_level1_pages_counter()
        {
            return this.accounting_print_level1_pages_counter.HasValue;
        }

        [XmlElement("accounting_print_level2_pages_counter")]
        public uint? accounting_print_level2_pages_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the level2_pages element.
        // If the element exists in XML response it's value is set to level2_pages otherwise level2_pages is set to null
        public bool ShouldSerializeaccounting_print_level2_pages_counter()
        {
            return this.accounting_print_level2_pages_counter.HasValue;
        }

        [XmlElement("accounting_print_level3_pages_counter")]
        public uint? accounting_print_level3_pages_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the level3_pages element.
        // If the element exists in XML response it's value is set to level3_pages otherwise level3_pages is set to null
        public bool ShouldSerializeaccounting_print_level3_pages_counter()
        {
            return this.accounting_print_level3_pages_counter.HasValue;
        }

        [XmlElement("accounting_print_color_usage_professional_counter")]
        public uint? accounting_print_color_usage_professional_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the professional element.
        // If the element exists in XML response it's value is set to professional otherwise professional is set to null
        public bool ShouldSerializeaccounting_print_color_usage_professional_counter()
        {
            return this.accounting_print_color_usage_professional_counter.HasValue;
        }

        [XmlElement("accounting_print_color_usage_professional_accent_counter")]
        public uint? accounting_print_color_usage_professional_accent_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the professional_accent element.
        // If the element exists in XML response it's value is set to professional_accent otherwise professional_accent is set to null
        public bool ShouldSerializeaccounting_print_color_usage_professional_accent_counter()
        {
            return this.accounting_print_color_usage_professional_accent_counter.HasValue;
        }

        [XmlElement("accounting_print_color_usage_office_counter")]
        public uint? accounting_print_color_usage_office_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the office element.
        // If the element exists in XML response it's value is set to office otherwise office is set to null
        public bool ShouldSerializeaccounting_print_color_usage_office_counter()
        {
            return this.accounting_print_color_usage_office_counter.HasValue;
        }

        [XmlElement("accounting_print_color_usage_office_accent_counter")]
        public uint? accounting_print_color_usage_office_accent_counter { get; set; }

        // REMARK: This section enables support of visibility XML element in Radar the office_accent element.
        // If the element exists in XML response it's value is set to office_accent otherwise office_accent is set to null
        public bool ShouldSerializeaccounting_print_color_usage_office_accent_counter()
        {
            return this.accounting_print_color_usage_office_accent_counter.HasValue;
        }
    }
}
