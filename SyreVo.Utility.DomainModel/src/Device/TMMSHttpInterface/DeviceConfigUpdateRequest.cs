/*
 * Root wrapper that serializes a configuration update as a request element holding one
 * device_config_update element.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface {
    [XmlRoot("request")]
    public class DeviceConfigUpdateRequest {
        [XmlElement("device_config_update")]
        public DeviceConfigUpdate UpdateList {
            get;
            set;
        }
    }
}
