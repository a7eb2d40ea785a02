/*
 * Numbers replaceable units: drums K, C, M, Y at 0 to 3, developers in the same colour order at 4
 * to 7, then transfer at 8 and fuser at 9.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum DefaultUnitType
    {
        DRUM_K = 0,
        DRUM_C = 1,
        DRUM_M = 2,
        DRUM_Y = 3,
        DEVELOPER_K = 4,
        DEVELOPER_C = 5,
        DEVELOPER_M = 6,
        DEVELOPER_Y = 7,
        INTERMEDIATE_TRANSFER = 8,
        FUSER = 9,
    }
}
