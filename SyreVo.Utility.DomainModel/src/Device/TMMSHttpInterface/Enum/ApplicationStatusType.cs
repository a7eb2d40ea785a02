/*
 * The activation status of an application, INACTIVE 0 or ACTIVE 1, with Off and On as aliases.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum ApplicationStatusType
    {
        INACTIVE = 0,
        ACTIVE = 1,
        Off = INACTIVE,
        On = ACTIVE,
    }
}
