namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum WirelessLANConnectionStatusType
    {
        /// <summary>
        /// NOT_CONNECTED
        /// </summary>
        NOT_CONNECTED,
        /// <summary>
        /// CONNECTED
        /// </summary>
        CONNECTED,
        /// <summary>
        /// CONNECTING
        /// </summary>
        CONNECTING,
        /// <summary>
        /// DISCONNECTING
        /// </summary>
        DISCONNECTING,
        /// <summary>
        /// WPS_CONNECTING
        /// </summary>
        WPS_CONNECTING
    }
}
