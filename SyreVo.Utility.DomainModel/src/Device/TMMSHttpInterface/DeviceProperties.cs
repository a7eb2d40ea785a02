/*
 * Describes one device's properties as children of device_properties. Single nested blocks sit
 * beside lists, and XmlSerializer writes and reads each list as repeated sibling elements with no
 * wrapper.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class DeviceProperties
    {
        [XmlElement("device_type")]
        public DeviceType DeviceType { get; set; }  

        [XmlElement("vendor_name")]
        public string VendorName { get; set; }

        [XmlElement("product_name")]
        public ProductName ProductName { get; set; }

        [XmlElement("version_information")]
        public List<VersionInformation> VersionInformation { get; set; }

        [XmlElement("unique_information")]
        public UniqueInformation UniqueInformation { get; set; }

        [XmlElement("network_information")]
        public List<NetworkInformation> NetworkInformation { get; set; }

        [XmlElement("capabilities")]
        public DeviceCapability DeviceCapability { get; set; }

        /// <summary>
        /// Not nullable, so time_zone is always written, as 0 when unset.
        /// </summary>
        [XmlElement("time_zone")]
        public int TimeZone { get; set; }

        [XmlElement("unit_configuration")]
        public UnitConfiguration UnitConfiguration { get; set; }

        [XmlElement("display_language")]
        public DisplayLanguage? DisplayLanguage { get; set; }

        [XmlElement("supported_setting_category")]
        public List<SettingCategoryInformationType> SupporttedSettingCategory { get; set; }

        [XmlElement("gateway_information")]
        public GatewayInformation GatewayInformation { get; set; }

        /// <summary>
        /// XmlSerializer finds this method by its name and leaves display_language out while the
        /// value is null, instead of writing a nil-marked element.
        /// </summary>
        public bool ShouldSerializeDisplayLanguage()
        {
            return this.DisplayLanguage.HasValue;
        }
    }
}
