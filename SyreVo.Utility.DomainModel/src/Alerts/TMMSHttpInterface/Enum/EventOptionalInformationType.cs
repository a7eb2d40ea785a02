/*
 * Numbers the optional toner details an event can carry: the remaining amount, and the old and new
 * serial numbers and names.
 */
using System;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface.Enum
{
    public enum EventOptionalInformationType
    {
        REMAINING_TONER = 0,
        OLD_TONER_SERIAL_NUMBER = 1,
        NEW_TONER_SERIAL_NUMBER = 2,
        OLD_TONER_NAME = 3,
        NEW_TONER_NAME = 4,
    }
}
