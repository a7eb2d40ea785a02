/*
 * Builds a request root listing discovered devices as repeated discovered_device elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    [XmlRoot("request")]
    public class DiscoveredDevicesRequest
    {
        /// <summary>
        /// Starts with an empty list, so callers can add entries without a null check.
        /// </summary>
        public DiscoveredDevicesRequest()
        {
            this.DiscoveredDevices = new List<DiscoveredDevice>();
        }
        [XmlElement("discovered_device")]
        public List<DiscoveredDevice> DiscoveredDevices { get; set; }
    }
}
