/*
 * The wireless link state, from NOT_CONNECTED 0 to WPS_CONNECTING 4; the default is NOT_CONNECTED.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum WirelessLANConnectionStatusType
    {
        NOT_CONNECTED = 0,
        CONNECTED = 1,
        CONNECTING = 2,
        DISCONNECTING = 3,
        WPS_CONNECTING = 4,
    }
}
