/*
 * Combines a gateway's general details with its IPv4 and IPv6 details under one data contract;
 * each of the three can be null if not filled.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway
{
    [DataContract(Name="gatewaySystemInformation")]
    public class GatewaySystemInformation
    {
        [DataMember(Name="gatewayDetails")]
        public GatewayGeneralDetails GatewayGeneralDetails { get; set; }

        [DataMember(Name = "gatewayIPV4Details")]
        public GatewayIPV4 GatewayIPV4 { get; set; }

        [DataMember(Name = "gatewayIPV6Details")]
        public GatewayIPV6 GatewayIPV6 { get; set; }
    }
}
