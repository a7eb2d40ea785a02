/*
 * Rates alert severity; ErrorAlert shares 2 with ERROR, and CriticalError is 3.
 */
using System;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface.Enum
{
    public enum AlertType
    {
        ERROR = 2,
        WARNING = 1,
        NORMAL = 0,
        ErrorAlert = ERROR,
        CriticalError = 3,
    }
}
