/*
 * Configures periodic report upload: polling interval, report type, format, upload URL and a
 * reporting time string. PollingInterval and both enums are value types, so they are always
 * written, as 0 when unset.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class LogSubmission
    {
        [XmlElement("polling_interval")]
        public int PollingInterval { get; set; }
        [XmlElement("report_type")]
        public ReportType ReportType { get; set; }
        [XmlElement("format")]
        public ReportFormatType ReportFormatType { get; set; }
        [XmlElement("upload_url")]
        public string UploadURL { get; set; }
        [XmlElement("reporting_time")]
        public string ReportingTime { get; set; }
    }
}
