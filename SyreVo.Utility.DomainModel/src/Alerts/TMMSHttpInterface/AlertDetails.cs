/*
 * Body of an alert notification, serialized as notification_event inside PostAlertRequest. It
 * carries the device id, detected errors and events, toner level and configuration, panel text,
 * and counters read at acquisition time. List properties become repeated elements with no wrapper,
 * and a null list writes none.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface
{
    public class AlertDetails
    {
        [XmlElement("device_id")]
        public string DeviceId { get; set; }

        [XmlElement("detected_errors")]
        public List<AlertInformation> DetectedErrors { get; set; }

        [XmlElement("detected_event")]
        public List<EventType> DetectedEvent { get; set; }

        [XmlElement("current_toner_level")]
        public TonerLevel CurrentTonerLevel { get; set; }

        /// <summary>
        /// As a non-nullable long this is always written, as 0 when unset.
        /// </summary>
        [XmlElement("acquired_time")]
        public long AcquiredTime { get; set; }

        [XmlElement("panel_message")]
        public string PanelMessage { get; set; }

        [XmlElement("toner_information")]
        public List<TonerConfiguration> TonerConfiguration { get; set; }

        [XmlElement("detected_event_detail")]
        public List<EventInformation> EventInformation { get; set; }

        [XmlElement("acquired_life_counter")]
        public int? AcquiredLifeCounter { get; set; }

        [XmlElement("acquired_print_total_counter")]
        public int? AcquiredPrintTotalCounter { get; set; }

        [XmlElement("acquired_color_life_counter")]
        public int? AcquiredColorLifeCounter { get; set; }

        /// <summary>
        /// XmlSerializer calls this to decide output: null writes no acquired_life_counter element,
        /// while 0 writes &lt;acquired_life_counter&gt;0&lt;/acquired_life_counter&gt;.
        /// </summary>
        public bool ShouldSerializeAcquiredLifeCounter()
        {
            return AcquiredLifeCounter.HasValue;
        }

        public bool ShouldSerializeAcquiredPrintTotalCounter()
        {
            return AcquiredPrintTotalCounter.HasValue;
        }

        public bool ShouldSerializeAcquiredColorLifeCounter()
        {
            return AcquiredColorLifeCounter.HasValue;
        }
    }
}
