/*
 * Toner containers by colour, 0 to 3 in the same order as TonerColorant, plus the waste toner box
 * at 4.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum TonerType
    {
        TONER_CONTAINER_CYAN = 0,
        TONER_CONTAINER_MAGENTA = 1,
        TONER_CONTAINER_YELLOW = 2,
        TOERN_CONTAINER_BLACK = 3,
        WASTE_TONER_BOX = 4,
    }
}
