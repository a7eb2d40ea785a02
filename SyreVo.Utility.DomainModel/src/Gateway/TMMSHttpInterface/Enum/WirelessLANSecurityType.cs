namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum WirelessLANSecurityType
    {
        /// <summary>
        /// OPEN
        /// </summary>
        OPEN,
        /// <summary>
        /// WEP
        /// </summary>
        WEP,
        /// <summary>
        /// MIX_MODE_TKIP_AES
        /// </summary>
        MIX_MODE_TKIP_AES,
        /// <summary>
        /// MIX_MODE_AES
        /// </summary>
        MIX_MODE_AES,
        /// <summary>
        /// WPA2_AES
        /// </summary>
        WPA2_AES,
        /// <summary>
        /// MIX_MODE_ENTERPRISE
        /// </summary>
        MIX_MODE_ENTERPRISE,
        /// <summary>
        /// WPA2_ENTERPRISE
        /// </summary>
        WPA2_ENTERPRISE,
        /// <summary>
        /// MIX_MODE_ENTERPRISE_TKIP_AES
        /// </summary>
        MIX_MODE_ENTERPRISE_TKIP_AES
    }
}
