/*
 * Groups notification settings: selected error events, an alert trigger list, toner levels and an
 * optional polling interval.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class NotificationSetting
    {
        [XmlElement("selected_errors")]
        public EventErrorItem ErrorEventItem { get; set; }

        [XmlElement("alert_trigger_list")]
        public AlertTriggerList AlertTriggerList { get; set; }

        [XmlElement("notify_toner_level")]
        public TonerLevel TonerLevel { get; set; }

        [XmlElement("polling_interval")]
        public int? pollinginterval { get; set; }

        /// <summary>
        /// The method name must match the lowercase property name exactly for XmlSerializer to pick
        /// it up.
        /// </summary>
        public bool ShouldSerializepollinginterval()
        {
            return this.pollinginterval.HasValue;
        }
    }
}
