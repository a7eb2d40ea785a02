/*
 * One detected error in an alert: its detail block, time, the device counters at that moment and
 * its MIB fields. It is serialized as a repeated detected_errors element of AlertDetails.
 */
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface
{
    public class AlertInformation
    {
        [XmlElement("alert_information")]
        public AlertDetailInformation AlertDetailInformation { get; set; }

        [XmlElement("time")]
        public long Time { get; set; }

        [XmlElement("life_counter")]
        public int? LifeCounter { get; set; }

        [XmlElement("alert_mib_information")]
        public AlertMIBInformation AlertMIBInformation { get; set; }

        [XmlElement("print_total_counter")]
        public int? PrintTotalCounter { get; set; }

        [XmlElement("color_life_counter")]
        public int? ColorLifeCounter { get; set; }

        /// <summary>
        /// Each ShouldSerialize method here drops its counter element while the value is null, so a
        /// missing reading is absent from the XML rather than sent as zero.
        /// </summary>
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
