/*
 * Reads a response root carrying paging details and a device list, under the hyphenated element
 * names page-result and device-list.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    [XmlRoot("response")]
	public class GetAgentDevicesResponse
    {
        [XmlElement("page-result")]
        public PageResult PageResult { get; set; }

        [XmlElement("device-list")]
        public DeviceList DeviceList{ get; set; }
    }
}
