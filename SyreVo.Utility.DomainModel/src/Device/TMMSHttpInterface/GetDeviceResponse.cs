/*
 * Reads a response root holding one device block, the same type a registration request sends.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    [XmlRoot("response")]
	public class GetDeviceResponse
    {
        [XmlElement("device")]
        public DeviceInfoForRegistration DeviceInfoForRegistration { get; set; }
    }
}
