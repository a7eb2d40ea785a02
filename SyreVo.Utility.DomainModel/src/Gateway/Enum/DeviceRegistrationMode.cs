/*
 * The device registration mode: FULL 0 and PARTIAL 1 by implicit numbering, then AccessCode 2 and
 * UserCredential 3 set explicitly.
 */
using System;
using System.Xml.Serialization;


namespace SyreVo.Utility.DomainModel.Gateway.Enum
{
    public enum DeviceRegistrationMode
    {
        FULL,
        PARTIAL,
        AccessCode = 2,
        UserCredential = 3,
    }
}
