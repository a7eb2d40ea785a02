/*
 * Holds one interface's IPv4 settings: three optional on/off switches, then address, mask,
 * gateway, domain and two DNS server strings.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class IPV4
    {
        [XmlElement("protocol")]
        public OnOffType? Protocol { get; set; }

        [XmlElement("dhcp")]
        public OnOffType? DHCP { get; set; }

        [XmlElement("auto_ip")]
        public OnOffType? AutoIp { get; set; }

        /// <summary>
        /// Addresses stay plain strings, so no format is checked when reading or writing.
        /// </summary>
        [XmlElement("ip_address")]
        public string IPAddress { get; set; }

        [XmlElement("subnet_mask")]
        public string SubNetMask { get; set; }

        [XmlElement("default_gateway")]
        public string DefaultGateway { get; set; }

        [XmlElement("domain_name")]
        public string DomainName { get; set; }

        [XmlElement("primary_dns_server")]
        public string PrimaryDNSServer { get; set; }

        [XmlElement("secondary_dns_server")]
        public string SecondaryDNSServer { get; set; }

        /// <summary>
        /// Each of the three methods drops its switch element while the value is null, so an unset
        /// switch is sent as absent rather than as off.
        /// </summary>
        public bool ShouldSerializeDHCP()
        {
            return this.DHCP.HasValue;
        }
        public bool ShouldSerializeProtocol()
        {
            return this.Protocol.HasValue;
        }
        public bool ShouldSerializeAutoIp()
        {
            return this.AutoIp.HasValue;
        }
    }
}
