/*
 * Data contract, named gatewayDetails, for a gateway's general state. It holds the agent id,
 * device URL, group, connection mode, registration and connection status, host name, MAC address,
 * restart and registration times, and package versions. GatewaySystemInformation nests it beside
 * the IPv4 and IPv6 details under the same gatewayDetails key.
 */
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.Gateway.Enum;

namespace SyreVo.Utility.DomainModel.Gateway
{
    [DataContract(Name = "gatewayDetails")]
    public class GatewayGeneralDetails
    {
        [DataMember(Name = "agentId")]
        public string AgentId { get; set; }

        [DataMember(Name = "deviceRestUrl")]
        public string DeviceRestUrl { get; set; }

        [DataMember(Name = "groupName")]
        public string GroupName { get; set; }

        [DataMember(Name = "connectionMode")]
        public ConnectionMode ConnectionMode { get; set; }

        [DataMember(Name = "registrationStatus")]
        public GatewayRegsitrationStatus RegistrationStatus { get; set; }

        [DataMember(Name = "connectionStatus")]
        public GatewayConnectionStatus ConnectionStatus { get; set; }

        [DataMember(Name = "hostName")]
        public string HostName { get; set; }

        [DataMember(Name = "macAddress")]
        public string MacAddress { get; set; }

        /// <summary>
        /// RestartTime and RegistrationTime are plain longs, so an unset time reads as 0 rather
        /// than null.
        /// </summary>
        [DataMember(Name = "restartTime")]
        public long RestartTime { get; set; }

        [DataMember(Name = "registrationTime")]
        public long RegistrationTime { get; set; }

        [DataMember(Name = "versionInfo")]
        public GatewayPackageVersions Version { get; set; }
    }
}
