/*
 * The gateway link state, from NONE 0 to OFFLINE_NOTFOUND 4. UNKNOWN, CONNECTED, CONNECTING and
 * NOT_REGISTERED alias existing values.
 */
using System;
namespace SyreVo.Utility.DomainModel.Gateway.Enum
{
    public enum GatewayConnectionStatus
    {
        NONE = 0,
        ONLINE = 1,
        OFFLINE = 2,
        PROCESSING = 3,
        OFFLINE_NOTFOUND = 4,
        UNKNOWN = NONE,
        CONNECTED = ONLINE,
        CONNECTING = PROCESSING,
        NOT_REGISTERED = OFFLINE_NOTFOUND,
    }
}
