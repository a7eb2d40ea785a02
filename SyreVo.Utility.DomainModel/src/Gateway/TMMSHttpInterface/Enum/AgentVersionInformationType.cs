namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum AgentVersionInformationType
    {
        /// <summary>
        /// AGENT
        /// </summary>
        AGENT,
        /// <summary>
        /// AGENT_HW
        /// </summary>
        AGENT_HW,
        /// <summary>
        /// COMMUNICATION_ENGINE
        /// </summary>
        COMMUNICATION_ENGINE,
        /// <summary>
        ///  DEVICE_MANAGEMENT
        /// </summary>
        DEVICE_MANAGEMENT,
        /// <summary>
        /// HOST_MANAGEMENT
        /// </summary>
        HOST_MANAGEMENT,
        /// <summary>
        /// RELAY_SERVER
        /// </summary>
        RELAY_SERVER,
        /// <summary>
        /// GW boot loader
        /// </summary>
        GW_BOOT_LOADER,
        /// <summary>
        /// GW linux kernel
        /// </summary>
        GW_LINUX_KERNEL,
        /// <summary>
        /// GW linux apt
        /// </summary>
        GW_LINUX_APT,
        /// <summary>
        /// GW java vm
        /// </summary>
        GW_JAVA_VM,
        /// <summary>
        /// GW Updater
        /// </summary>
        GW_UPDATER,
        Component = AGENT,
        Flash = 11,
        Bios = 12,
        Firmware = 13,
        ArchitectureType = 14,

    }
}
