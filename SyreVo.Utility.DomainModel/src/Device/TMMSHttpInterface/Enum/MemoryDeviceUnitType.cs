/*
 * The capacity unit: BYTE 0, K_BYTE 1 or M_BYTE 2, with Megabyte aliasing 2.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum MemoryDeviceUnitType
    {
        BYTE = 0,
        K_BYTE = 1,
        M_BYTE = 2,
        Megabyte = M_BYTE,
    }
}
