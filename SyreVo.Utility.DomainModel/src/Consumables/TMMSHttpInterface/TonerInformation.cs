/*
 * Status of one toner cartridge, repeated as toner_information inside ConsumableDetails. It
 * carries the toner's type, name, status block and RFID data, with each nested block written as
 * its own element.
 */
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface
{
    public class TonerInformation
    {
        [XmlElement("type")]
        public TonerType TonerType { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("status")]
        public TonerStatus TonerStatus { get; set; }

        [XmlElement("rfid_information")]
        public TonerRFIDInformation TonerRFIDInformation { get; set; }
    }
}
