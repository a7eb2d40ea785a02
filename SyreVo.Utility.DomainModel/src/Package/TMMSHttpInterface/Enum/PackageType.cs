namespace SyreVo.Utility.DomainModel.Package.TMMSHttpInterface.Enum
{
    public enum PackageType
    {
        /// <summary>
        /// DEVICE_FIRMWARE
        /// </summary>
        DEVICE_FIRMWARE,
        /// <summary>
        /// DEVICE_ENHANCEMENT
        /// </summary>
        DEVICE_ENHANCEMENT,
        /// <summary>
        /// DEVICE_OPT_LANGUAGE
        /// </summary>
        DEVICE_OPT_LANGUAGE,
        /// <summary>
         /// GATEWAY_FIRMWARE
         /// </summary>
        GATEWAY_FIRMWARE,
        /// <summary>
        /// MOBILE_AGENT
        /// </summary>
        MOBILE_AGENT,
        /// <summary>
        /// USB_AGENT
        /// </summary>
        USB_AGENT,
        /// <summary>
        /// PC_AGENT
        /// </summary>
        PC_AGENT,
        /// <summary>
        /// DEVICE_HYPAS
        /// </summary>
        DEVICE_HYPAS,
        /// <summary>
        /// NETGATEWAY_AGENT
        /// </summary>
        NETGATEWAY_AGENT
    }
}
