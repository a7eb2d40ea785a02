/*
 * UNKNOWN is 0, MANAGE 1 with alias Push, MONITOR 2 and USBDevice 3.
 */
using System;

namespace SyreVo.Utility.DomainModel.GWSetup.Enum
{
    public enum ConnectionType
    {
        UNKNOWN = 0,
        MANAGE,
        MONITOR,
        Push = MANAGE,
        USBDevice = 3,
    }
}
