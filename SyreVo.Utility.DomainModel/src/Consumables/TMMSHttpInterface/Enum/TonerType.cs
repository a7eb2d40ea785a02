/*
 * Same numbering as the alert toner enum, with one-letter aliases C, M, Y, K and W for values 0 to
 * 4.
 */
using System;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum
{
    public enum TonerType
    {
        TONER_CONTAINER_CYAN = 0,
        TONER_CONTAINER_MAGENTA = 1,
        TONER_CONTAINER_YELLOW = 2,
        TOERN_CONTAINER_BLACK = 3,
        WASTE_TONER_BOX = 4,
        C = TONER_CONTAINER_CYAN,
        M = TONER_CONTAINER_MAGENTA,
        Y = TONER_CONTAINER_YELLOW,
        K = TOERN_CONTAINER_BLACK,
        W = WASTE_TONER_BOX,
    }
}
