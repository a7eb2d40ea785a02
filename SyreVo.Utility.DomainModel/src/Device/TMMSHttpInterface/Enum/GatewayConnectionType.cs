/*
 * How a gateway reaches a device, from NETWORK 0 to EmbeddedDeviceAgent 4.
 */
using System;
namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum GatewayConnectionType
    {
        NETWORK = 0,
        OPTION_NIC = 1,
        FIERY = 2,
        USB = 3,
        EmbeddedDeviceAgent = 4,
    }
}
