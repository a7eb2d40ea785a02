/*
 * Classifies how a device was registered. The six core members carry LocalizationKey attributes
 * that name display text keys, and every later member is an alias of one of them.
 */
using OBROVIK.Utility.DomainModel.Attributes;

namespace SyreVo.Utility.DomainModel.Device.Enums
{
    public enum RegistrationType
    {
        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_TYPE-GATEWAY")]
        Gateway = 0,

        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_TYPE-OTHER")]
        Other = 1,

        /// <summary>
        /// Unknown is -1, so default(RegistrationType) is Gateway, 0, not Unknown.
        /// </summary>
        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_TYPE-UNKNOWN")]
        Unknown = -1,

        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_TYPE-DEVICE")]
        Device = 2,

        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_TYPE-DEVICEMONITOR")]
        DeviceMonitor = 3,

        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_TYPE-DEVICEMANAGED")]
        DeviceManaged = 4,
        /// <summary>
        /// Aliases carry no LocalizationKey of their own. A value such as 2 has many names here, so
        /// ToString on it is not guaranteed to return Device, the name that holds the key.
        /// </summary>
        DeviceAgent = Device,
        DeviceAgentAndGateway = DeviceMonitor,
        MANAGED = DeviceManaged,
        KMWEBAPP = Device,
        None = Unknown,
        Unregistered = Unknown,
        Inapplicable = Unknown,
        Legacy = Gateway,
        SNMP = Other,
        MonitorFoundation = Other,
        Encrypted = Other,
        JALROVIK = Other,
        StandardizeBrandNameTag = Other,
        UserTag = Other,
        FromPrinter = Device,
        Standard = Device,
        Vegas_1_5 = DeviceMonitor,
        EncryptedPoll = DeviceMonitor,
        AgentMonitorWsdl = DeviceMonitor,
        GatewayAutomatic = DeviceMonitor,
        Vegas_2_0_FMC = DeviceManaged,
        DeviceAgentPush = DeviceManaged,
        AgentWsdl = DeviceManaged,
        GatewayManually = DeviceManaged,
        Option = DeviceManaged,
    }
}
