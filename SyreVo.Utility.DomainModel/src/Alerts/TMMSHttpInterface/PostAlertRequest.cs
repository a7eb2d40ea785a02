/*
 * Root wrapper that serializes an alert as
 * <request><notification_event>…</notification_event></request>, sharing the request root name
 * with the counters and consumables requests.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface
{
    [XmlRoot("request")]
    public class PostAlertRequest
    {
        [XmlElement("notification_event")]
        public AlertDetails AlertDetails { get; set; }
    }
}
