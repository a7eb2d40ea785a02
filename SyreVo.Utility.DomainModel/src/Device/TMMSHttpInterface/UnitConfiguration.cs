/*
 * Holds a device's unit configuration as read by XmlSerializer. Each kind of repeated child
 * element goes into its own list. Because the lists carry XmlElement rather than XmlArray, their
 * items are sibling elements directly under the parent, with no wrapper element. The toner install
 * pattern is a single element read as an enum value, so its text must match a TonerInstallPattern
 * member name unless that enum defines its own XmlEnum names. The XML format follows the names in
 * the attributes, not the property names, so renaming a property leaves the format unchanged while
 * editing an attribute string changes it.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    /// <summary>
    /// "basic_information" class
    /// </summary>
    public class UnitConfiguration
    {
        /// <summary>
        /// "input_information" (input_table)
        /// </summary>
        [XmlElement("input_information")]
        public List<InputInformation> InputInformation { get; set; }

        /// <summary>
        /// "output_option_information" (output_option_table)
        /// </summary>
        [XmlElement("output_option_information")]
        public List<OutputOptionInformation> OutputOptionInformation { get; set; }

        /// <summary>
        /// "toner_information" (toner_table)
        /// </summary>
        [XmlElement("toner_information")]
        public List<TonerConfiguration> TonerInformation { get; set; }

        /// <summary>
        /// "scanner_information" (scanner_table)
        /// </summary>
        [XmlElement("scanner_information")]
        public List<ScannerInformation> ScannerInformation { get; set; }

        /// <summary>
        /// "memory_device_information" (memory_device_table)
        /// </summary>
        [XmlElement("memory_device_information")]
        public List<MemoryDeviceInformation> MemoryDeviceInformation { get; set; }

        /// <summary>
        /// "funtionality_information" (funtionality_table)
        /// </summary>
        [XmlElement("funtionality_information")]
        public List<FunctionalityInformation> FunctionalityInformation { get; set; }

        /// <summary>
        /// "usb_device_information"
        /// </summary>
        [XmlElement("usb_device_information")]
        public List<USBDeviceType> USBDeviceInformation { get; set; }

        /// <summary>
        /// "default_unit_information"
        /// </summary>
        [XmlElement("default_unit_information")]
        public List<DefaultUnitInformation> DefaultUnitInformation { get; set; }

        /// <summary>
        /// "toner_install_pattern_information"
        /// </summary>
        [XmlElement("toner_install_pattern_information")]
        public TonerInstallPattern TonerInstallPatternInformation { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor so it can create the object
        /// before it fills in the properties.
        /// </summary>
        public UnitConfiguration() { }
    }
}
