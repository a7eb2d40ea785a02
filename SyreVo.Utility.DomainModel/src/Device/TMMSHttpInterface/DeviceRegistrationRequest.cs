/*
 * Builds a request root holding one device block, the same type GetDeviceResponse reads back.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    [XmlRoot("request")]
    public class DeviceRegistrationRequest
    {
        [XmlElement("device")]
        public DeviceInfoForRegistration DeviceInfoForRegistration { get; set; }       
    }
}
