/*
 * Holds display customization values: application name, logo URL and colors, serialized by
 * XmlSerializer.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class CustomizationSetting
    {
        [XmlElement("application_name")]
        public string ApplicationName { get; set; }
        [XmlElement("company_logo_url")]
        public string CompanyLogoURL { get; set; }
        [XmlElement("logo_update_time")]
        public long? LogoUpdateTime { get; set; }
        [XmlElement("character_color")]
        public string CharacterColor { get; set; }
        [XmlElement("background_color")]
        public string BackgroundColor { get; set; }

        /// <summary>
        /// Returns false when LogoUpdateTime is null, so XmlSerializer omits logo_update_time
        /// rather than writing an xsi:nil element.
        /// </summary>
        public bool ShouldSerializeLogoUpdateTime()
        {
            return LogoUpdateTime.HasValue;
        }
    }
}
