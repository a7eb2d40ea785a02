/*
 * A two-state device registration flag whose default is NOT_REGISTERED, 0.
 */
using System;
namespace SyreVo.Utility.DomainModel.Gateway.Enum
{
    public enum DeviceRegistrationStatus
    {
        NOT_REGISTERED = 0,
        REGISTERED = 1
    }
}
