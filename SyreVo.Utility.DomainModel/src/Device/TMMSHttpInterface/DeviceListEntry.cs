/*
 * Maps one device element of a device list, pairing its id with property and configuration blocks,
 * each read from its own child element.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class DeviceListEntry
    {
        [XmlElement("device_id")]
        public string DeviceId { get; set; }

        [XmlElement("device_properties")]
        public DeviceProperties DeviceProperties { get; set; }

        [XmlElement("device_configuration")]
        public DeviceConfiguration DeviceConfiguration { get; set; }
	
        public DeviceListEntry()
		{
		}
    }
}
