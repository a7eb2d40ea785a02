/*
 * A two-state flag numbered implicitly, so REGISTERED is 0 and is the default, unlike in
 * DeviceRegistrationStatus.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.Enum
{
    public enum GatewayRegsitrationStatus
    {
        REGISTERED,
        NOT_REGISTERED,
    }
}
