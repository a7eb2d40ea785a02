/*
 * The management state of a device, from MANAGED 0 to NOT_MIGRATED 5; the default is MANAGED.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum DeviceStateType
    {
        MANAGED = 0,
        UNMANAGED = 1,
        PENDING = 2,
        TERMINATED = 3,
        MIGRATED = 4,
        NOT_MIGRATED = 5,
    }
}
