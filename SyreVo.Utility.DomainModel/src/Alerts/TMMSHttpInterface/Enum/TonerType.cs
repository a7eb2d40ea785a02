/*
 * Cyan, Magenta, Yellow and Black are second names sharing values 0 to 3, so Enum.Parse accepts
 * either spelling.
 */
using System;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface.Enum
{
    public enum TonerType
    {
        TONER_CONTAINER_CYAN = 0,
        TONER_CONTAINER_MAGENTA = 1,
        TONER_CONTAINER_YELLOW = 2,
        TOERN_CONTAINER_BLACK = 3,
        WASTE_TONER_BOX = 4,
        Cyan = TONER_CONTAINER_CYAN,
        Magenta = TONER_CONTAINER_MAGENTA,
        Yellow = TONER_CONTAINER_YELLOW,
        Black = TOERN_CONTAINER_BLACK,
    }
}
