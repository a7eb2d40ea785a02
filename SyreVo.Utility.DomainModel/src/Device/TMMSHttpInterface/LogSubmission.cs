/*
 * Configures log submission: polling interval, report type, format, upload address and reporting
 * time.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class LogSubmission
    {
        [XmlElement("polling_interval")]
        public int? PollingInterval { get; set; }

        /// <summary>
        /// Non-nullable, so report_type is always written.
        /// </summary>
        [XmlElement("report_type")]
        public ReportType ReportType { get; set; }

        [XmlElement("format")]
        public ReportFormatType? ReportFormatType { get; set; }

        [XmlElement("upload_url")]
        public string UploadURL { get; set; }

        /// <summary>
        /// Kept as a string; no time format is enforced here.
        /// </summary>
        [XmlElement("reporting_time")]
        public string ReportingTime { get; set; }

        /// <summary>
        /// Both methods drop their element while null, so an unset interval or format is omitted
        /// rather than sent as nil.
        /// </summary>
        public bool ShouldSerializePollingInterval()
        {
            return this.PollingInterval.HasValue;
        }

        public bool ShouldSerializeReportFormatType()
        {
            return this.ReportFormatType.HasValue;
        }
    }
}
