/*
 * Reports the waste toner fill level. False and True alias NORMAL 0 and FULL 2.
 */
using System;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum
{
    public enum WasteTonerStatusType
    {
        NORMAL = 0,
        NEAR_FULL = 1,
        FULL = 2,
        False = NORMAL,
        NearFull = NEAR_FULL,
        True = FULL,
    }
}
