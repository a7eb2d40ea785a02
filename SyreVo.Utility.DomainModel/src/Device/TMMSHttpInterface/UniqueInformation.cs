/*
 * Holds a device's identifying strings: serial number, mac address, pnp id, host name, location,
 * description, equipment id and asset number. All are strings, so none is parsed or checked, and a
 * null one is left out when written.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class UniqueInformation
    {
        [XmlElement("serial_number")]
        public string SerialNumber { get; set; }

        [XmlElement("mac_address")]
        public string MacAddress { get; set; }

        [XmlElement("pnp_id")]
        public string PnpId { get; set; }

        [XmlElement("host_name")]
        public string HostName { get; set; }

        [XmlElement("location")]
        public string Location { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        [XmlElement("equipment_id")]
        public string EquipmentId { get; set; }

        [XmlElement("asset_number")]
        public string AssetNumber { get; set; }
    }
}
