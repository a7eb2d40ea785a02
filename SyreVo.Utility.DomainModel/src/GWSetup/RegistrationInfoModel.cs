/*
 * Carries the registration step of the setup flow as a data contract. It holds the fixed step tag
 * plus the gateway's registration mode, device endpoint, description, connection type,
 * credentials, discovery and agent settings, group and migration fields. Most of these mirror
 * GatewayConfigurationResponse field for field: URL, group name, access code, description,
 * connection mode, agent setting, single communication, discovery setting and source agent id.
 * ReviewModel embeds this type.
 */
using OBROVIK.Utility.DomainModel;
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.ComponentModel;

namespace SyreVo.Utility.DomainModel.GWSetup
{
    [DataContract(Name = "registrationInfoModel")]
    public class RegistrationInfoModel : StepModel
    {
        /// <summary>
        /// Fixed to REGISTRATIONINFO and read-only, so the step tag cannot disagree with the
        /// concrete type.
        /// </summary>
        [DataMember(Name = "step")]
        public override Steps Step { get { return Steps.REGISTRATIONINFO; } }

        [DataMember(Name = "registrationMode")]
        public RegistrationMode RegistrationMode { get; set; }

        /// <summary>
        /// DefaultValue only records true as the default for tools that read the attribute; the
        /// property itself still starts false on a new instance.
        /// </summary>
        [DefaultValue(true)]
        [DataMember(Name = "autoDeviceRegistrationEnabled")]
        public bool AutoDeviceRegistrationEnabled { get; set; }

        [DataMember(Name = "deviceRestURL")]
        public string DeviceRestUrl { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name = "connectionMode")]
        public ConnectionType ConnectionMode { get; set; }

        [DataMember(Name="accessCode")]
        public string AccessCode { get; set; }

        [DataMember(Name="userName")]
        public string UserName { get; set; }

        [DataMember(Name="password")]
        public string Password { get; set; }

        [DataMember(Name="pin")]
        public string Pin { get; set; }

        [DataMember(Name="discoverySetting")]
        public DiscoverySetting[] DiscoverySetting { get; set; }

        [DataMember(Name = "agentSetting")]
        public AgentSetting AgentSetting { get; set; }

        [DataMember(Name = "groupName")]
        public string GroupName { get; set; }

        [DataMember(Name = "singleCommunication")]
        public OnOffType SingleCommunication { get; set; }

        [DataMember(Name="sourceAgentId")]
        public string SourceAgentId { get; set; }

        [DataMember(Name = "gatewayMigrationType")]
        public GWMigrationType GatewayMigrationType { get; set; }
    }
}
