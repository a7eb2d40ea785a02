/*
 * Detail of one detected event: its type, time, the counters captured then and any optional
 * extras, written as a repeated detected_event_detail element inside AlertDetails. The three
 * counters are left out of the XML while null, through their ShouldSerialize methods, while the
 * event type and time are always written.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface
{
    public class EventInformation
    {
        [XmlElement("event")]
        public EventType EventType { get; set; }

        [XmlElement("time")]
        public long Time { get; set; }

        [XmlElement("life_counter")]
        public int? LifeCounter { get; set; }

        [XmlElement("print_total_counter")]
        public int? PrintTotalCounter { get; set; }

        [XmlElement("color_life_counter")]
        public int? ColorLifeCounter { get; set; }

        [XmlElement("event_optional_information")]
        public List<EventOptionalInformation> EventOptionalInformation { get; set; }

        public bool ShouldSerializeLifeCounter()
        {
            return LifeCounter.HasValue;
        }

        public bool ShouldSerializePrintTotalCounter()
        {
            return PrintTotalCounter.HasValue;
        }

        public bool ShouldSerializeColorLifeCounter()
        {
            return ColorLifeCounter.HasValue;
        }
    }
}
