/*
 * Describes one discovery run for XmlSerializer: its scope, the nested CommunicationSetting, the
 * addresses to probe and optional OnOffType switches. The IP and IPRange lists are written as
 * repeated ip and ip_range elements with no wrapper, so an empty or null list writes none. Every
 * nullable field here has a ShouldSerialize method, so unset switches and LastRefreshTime are
 * omitted rather than written as xsi:nil.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class DiscoverySetting
    {
        [XmlElement("discovery_scope")]
        public DiscoveryScopeType DiscoveryScopeType { get; set; }
        [XmlElement("communication_setting")]
        public CommunicationSetting CommunicationSetting { get; set; }
        [XmlElement("use_ipv4")]
        public OnOffType? UseIPV4 { get; set; }
        [XmlElement("use_ipv6")]
        public OnOffType? UseIPV6 { get; set; }
        [XmlElement("ip")]
        public List<string> IP { get; set; }
        [XmlElement("ip_range")]
        public List<IPRange> IPRange { get; set; }
        [XmlElement("description")]
        public string Description { get; set; }
        [XmlElement("last_refresh_time")]
        public long? LastRefreshTime { get; set; }
        [XmlElement("discovery_id")]
        public string DiscoveryId { get; set; }
        [XmlElement("discover_usb_device")]
        public OnOffType? DiscoverUSBDevice { get; set; }
        [XmlElement("auto_device_registration")]
        public OnOffType? AutoDeviceRegistration { get; set; }

        /// <summary>
        /// Each ShouldSerialize method must keep the exact property name after its prefix.
        /// XmlSerializer pairs them by name, and only a null value is left out.
        /// </summary>
        public bool ShouldSerializeUseIPV4()
        {
            return UseIPV4.HasValue;
        }
        public bool ShouldSerializeUseIPV6()
        {
            return UseIPV6.HasValue;
        }
        public bool ShouldSerializeLastRefreshTime()
        {
            return LastRefreshTime.HasValue;
        }
        public bool ShouldSerializeDiscoverUSBDevice()
        {
            return DiscoverUSBDevice.HasValue;
        }
        public bool ShouldSerializeAutoDeviceRegistration()
        {
            return AutoDeviceRegistration.HasValue;
        }
    }
}
