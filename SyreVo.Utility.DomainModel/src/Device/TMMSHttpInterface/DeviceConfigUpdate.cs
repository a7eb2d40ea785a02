/*
 * XML body of a configuration update: one update_list element, followed by the target devices,
 * each written as a repeated device element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface {
    public class DeviceConfigUpdate {
        [XmlElement("update_list")]
        public UpdateListEntry UpdateList {
            get;
            set;
        }

        [XmlElement("device")]
        public List<DeviceListEntry> DeviceListEntry {
            get;
            set;
        }
    }
}
