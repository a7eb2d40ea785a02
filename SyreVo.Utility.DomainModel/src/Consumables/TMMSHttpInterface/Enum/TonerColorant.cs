/*
 * Numbers the four toner colours, from CYAN 0 to BLACK 3.
 */
using System;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum
{
    public enum TonerColorant
    {
        CYAN = 0,
        MAGENTA = 1,
        YELLOW = 2,
        BLACK = 3,
    }
}
