/*
 * Describes one alert's code, description, type, priority and status for XML exchange. Any
 * optional extras are carried as zero or more alert_optional_information elements that sit
 * directly inside this element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface
{
    public class AlertDetailInformation
    {
        [XmlElement("status_identifier")]
        public string StatusIndentifier { get; set; }

        [XmlElement("type")]
        public AlertType AlertType { get; set; }

        [XmlElement("priority")]
        public int Priority { get; set; }

        [XmlElement("alert_code_name")]
        public string AlertCodeName { get; set; }

        [XmlElement("alert_description")]
        public string AlertDescription { get; set; }

        /// <summary>
        /// The items are written with no wrapper element, and a null or empty list writes none.
        /// </summary>
        [XmlElement("alert_optional_information")]
        public List<AlertOptionalInformation> AlertOptionalInformation { get; set; }
    }
}
