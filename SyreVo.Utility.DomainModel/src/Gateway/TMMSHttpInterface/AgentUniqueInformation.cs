/*
 * Holds an agent's serial number, MAC address, phone number, description and asset number as
 * strings, which XmlSerializer maps to the snake_case elements named in each attribute; a null
 * string writes no element.
 */
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class AgentUniqueInformation
    {
        [XmlElement("serial_number")]
        public string SerialNumber { get; set; }

        [XmlElement("mac_address")]
        public string MacAddress { get; set; }

        [XmlElement("phone_number")]
        public string PhoneNumber { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        [XmlElement("asset_number")]
        public string AssetNumber { get; set; }
    }
}
