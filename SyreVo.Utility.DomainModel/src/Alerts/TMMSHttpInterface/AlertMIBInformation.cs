/*
 * Six optional integer MIB fields for an alert, each nullable and each paired with a
 * ShouldSerialize method, so XmlSerializer writes only the fields that hold a value.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface
{
    /// <summary>
    /// With all six null, alert_mib_information is written with no children; a null reference on
    /// the parent leaves the element out entirely.
    /// </summary>
    public class AlertMIBInformation
    {
        [XmlElement("alert_severity_level")]
        public int? AlertSeverityLevel { get; set; }

        [XmlElement("alert_training_level")]
        public int? AlertTrainingLevel { get; set; }

        [XmlElement("alert_group")]
        public int? AlertGroup { get; set; }

        [XmlElement("alert_group_index")]
        public int? AlertGroupIndex { get; set; }

        [XmlElement("alert_location")]
        public int? AlertLocation { get; set; }

        [XmlElement("alert_code")]
        public int? AlertCode { get; set; }

        /// <summary>
        /// A severity of 0 is still written, because only null, not zero, suppresses the element.
        /// </summary>
        public bool ShouldSerializeAlertSeverityLevel()
        {
            return AlertSeverityLevel.HasValue;
        }

        public bool ShouldSerializeAlertTrainingLevel()
        {
            return AlertTrainingLevel.HasValue;
        }

        public bool ShouldSerializeAlertGroup()
        {
            return AlertGroup.HasValue;
        }

        public bool ShouldSerializeAlertGroupIndex()
        {
            return AlertGroupIndex.HasValue;
        }

        public bool ShouldSerializeAlertLocation()
        {
            return AlertLocation.HasValue;
        }

        public bool ShouldSerializeAlertCode()
        {
            return AlertCode.HasValue;
        }
    }
}
