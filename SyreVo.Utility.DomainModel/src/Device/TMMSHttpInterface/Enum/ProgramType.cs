/*
 * Program kinds from USER_INITIATED 0 to Global 3, with one value each.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum ProgramType
    {
        USER_INITIATED = 0,
        RESIDENT = 1,
        Local = 2,
        Global = 3,
    }
}
