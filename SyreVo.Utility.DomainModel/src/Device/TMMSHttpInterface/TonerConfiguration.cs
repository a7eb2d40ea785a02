/*
 * Describes one toner: type, name, maximum capacity, a nested TonerRFIDInformation block and an
 * optional current toner index.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class TonerConfiguration
    {
        [XmlElement("type")]
        public TonerType TonerType { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("max_capacity")]
        public int MaxCapacity { get; set; }

        [XmlElement("rfid_information")]
        public TonerRFIDInformation TonerRFIDInformation { get; set; }

        [XmlElement("current_toner_index")]
        public int? CurentTonerIndex { get; set; }

        /// <summary>
        /// Omits current_toner_index while it is null. The other value fields are plain and always
        /// written.
        /// </summary>
        public bool ShouldSerializeCurentTonerIndex()
        {
            return this.CurentTonerIndex.HasValue;
        }
    }
}
