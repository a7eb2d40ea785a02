/*
 * Configuration of one toner slot reported with an alert: type, name, capacity, RFID data and the
 * current toner index. It is repeated as toner_information elements in AlertDetails.
 */
using System.Xml.Serialization;

using SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface
{
    public class TonerConfiguration
    {
        [XmlElement("type")]
        public TonerType TonerType { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("max_capacity")]
        public int? MaxCapacity { get; set; }

        [XmlElement("rfid_information")]
        public TonerRFIDInformation RFIDInformation { get; set; }

        [XmlElement("current_toner_index")]
        public int? CurentTonerIndex { get; set; }

        /// <summary>
        /// A null index writes no current_toner_index element, while an index of 0 is written as 0.
        /// </summary>
        public bool ShouldSerializeCurentTonerIndex()
        {
            return CurentTonerIndex.HasValue;
        }
    }
}
