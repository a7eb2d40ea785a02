/*
 * Holds IPv6 settings: protocol, RA and DHCP switches; manual, link-local, stateless and stateful
 * addresses with their prefix lengths; and gateway, domain and DNS strings. The nullable switches
 * and the single prefix lengths are written only when set, through ShouldSerialize methods named
 * after each property.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class IPV6
    {
        [XmlElement("protocol")]
        public OnOffType? Protocol { get; set; }
        [XmlElement("ra")]
        public OnOffType? RA { get; set; }
        [XmlElement("dhcp")]
        public OnOffType? DHCP { get; set; }
        [XmlElement("manual_ip_address")]
        public string ManualIPAddress { get; set; }
        /// <summary>
        /// When this is null, ShouldSerializeManualIPAddressPrefixLength returns false and the
        /// element is left out, so 0 is never sent in place of an unknown length.
        /// </summary>
        [XmlElement("manual_ip_address_prefix_length")]
        public int? ManualIPAddressPrefixLength { get; set; }
        [XmlElement("linklocal_ip_address")]
        public string LinkLocalIPAddress { get; set; }
        /// <summary>
        /// Stateless addresses and their prefix lengths are two separate repeated element lists,
        /// and nothing in this class ties them together. A caller that pairs them by index must
        /// keep both lists the same length and order.
        /// </summary>
        [XmlElement("stateless_ip_address")]
        public List<string> StatelessIPAddress { get; set; }
        [XmlElement("stateless_ip_address_prefix_length")]
        public List<int> StatelessIPAddressPrefixLength { get; set; }
        [XmlElement("stateful_ip_address")]
        public string StatefulIPAddress { get; set; }
        [XmlElement("stateful_ip_address_prefix_length")]
        public int? StatefulIPAddressPrefixLength { get; set; }
        [XmlElement("default_gateway")]
        public string DefaultGateway { get; set; }
        [XmlElement("domain_name")]
        public string DomainName { get; set; }
        [XmlElement("primary_dns_server")]
        public string PrimaryDNSServer { get; set; }
        [XmlElement("secondary_dns_server")]
        public string SecondaryDNSServer { get; set; }

        public bool ShouldSerializeManualIPAddressPrefixLength()
        {
            return ManualIPAddressPrefixLength.HasValue;
        }
        public bool ShouldSerializeProtocol()
        {
            return Protocol.HasValue;
        }
        public bool ShouldSerializeRA()
        {
            return RA.HasValue;
        }
        public bool ShouldSerializeDHCP()
        {
            return DHCP.HasValue;
        }
        public bool ShouldSerializeStatefulIPAddressPrefixLength()
        {
            return StatefulIPAddressPrefixLength.HasValue;
        }
    }
}
