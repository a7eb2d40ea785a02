/*
 * Data contract for a gateway's IPv6 global and link-local addresses, both strings;
 * GatewaySystemInformation nests it.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway
{
    [DataContract(Name = "gatewayIPV6Details")]
    public class GatewayIPV6
    {
        [DataMember(Name = "ipV6Address")]
        public string IPV6Address { get; set; }
        [DataMember(Name = "ipV6LinkLocalAddress")]
        public string IPV6LinkLocalAddress { get; set; }
    }
}
