/*
 * Consumable snapshot for one device at one time, wrapped by PostConsumablesRequest as
 * all_consumable: per-toner status, coverage statistics and other consumables. The toner and
 * general consumable lists are written as repeated elements without a wrapper, and Time is always
 * written, as 0 when unset.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface
{
    public class ConsumableDetails
    {
        [XmlElement("device_id")]
        public string DeviceId { get; set; }

        [XmlElement("time")]
        public long Time { get; set; }

        [XmlElement("toner_information")]
        public List<TonerInformation> TonerInformation { get; set; }

        [XmlElement("coverage_information")]
        public CoverageInformation CoverageInformation { get; set; }

        [XmlElement("general_consumable_information")]
        public List<GeneralConsumable> GeneralConsumableInformation { get; set; }
    }
}
