/*
 * Wireless security modes from OPEN 0 to MIX_MODE_ENTERPRISE_TKIP_AES 7, with one value each; the
 * default is OPEN.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum WirelessLANSecurityType
    {
        OPEN = 0,
        WEP = 1,
        MIX_MODE_TKIP_AES = 2,
        MIX_MODE_AES = 3,
        WPA2_AES = 4,
        MIX_MODE_ENTERPRISE = 5,
        WPA2_ENTERPRISE = 6,
        MIX_MODE_ENTERPRISE_TKIP_AES = 7,
    }
}
