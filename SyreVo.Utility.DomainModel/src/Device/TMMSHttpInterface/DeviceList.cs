/*
 * Holds an agent-devices response's device list as repeated device elements, with no extra wrapper
 * between them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class DeviceList
    {
        [XmlElement("device")]
        public List<DeviceListEntry> DeviceListEntry { get; set; }

        public DeviceList()
        {
        }
    }
}
