/*
 * Reads a response root listing one DeviceResult per repeated device_res element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    [XmlRoot("response")]
	public class PostDeviceResponse
    {
        [XmlElement("device_res")]
        public List<DeviceResult> DeviceResult { get; set; }
    }
}
