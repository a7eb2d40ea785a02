/*
 * Data contract for a gateway's IPv4 settings: address, subnet mask, default gateway, domain name
 * and primary DNS server, all as strings.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway
{
    [DataContract(Name = "gatewayIPV4Details")]
    public class GatewayIPV4
    {
        [DataMember(Name = "ipV4Address")]
        public string IPV4Address { get; set; }
        [DataMember(Name = "subnetMask")]
        public string SubNetMask { get; set; }
        [DataMember(Name = "defaultGateway")]
        public string DefaultGateway { get; set; }
        [DataMember(Name = "domainName")]
        public string DomainName { get; set; }
        /// <summary>
        /// Serialized under the key DNS, not under a name matching the property.
        /// </summary>
        [DataMember(Name = "DNS")]
        public string PrimaryDNSServer { get; set; }
    }
}
