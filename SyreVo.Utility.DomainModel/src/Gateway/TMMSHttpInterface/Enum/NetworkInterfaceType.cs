namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum NetworkInterfaceType
    {
        /// <summary>
        /// WIRED
        /// </summary>
        WIRED,
        /// <summary>
        /// WIRELESS
        /// </summary>
        WIRELESS,
        /// <summary>
        /// OPTION_WIRED
        /// </summary>
        OPTION_WIRED,
        /// <summary>
        /// OPTION_WIRELESS
        /// </summary>
        OPTION_WIRELESS,
        /// <summary>
        /// OPTION_WIFI
        /// </summary>
        OPTION_WIFI,
        /// <summary>
         /// OPTION_WIFI_DUALBAND
         /// </summary>
        OPTION_WIFI_DUALBAND,
        /// <summary>
        /// OPTION_WIFI_SINGLEBAND
        /// </summary>
        OPTION_WIFI_SINGLEBAND,
        Ethernet = WIRED,
        WiFi = WIRELESS,
    }
}
