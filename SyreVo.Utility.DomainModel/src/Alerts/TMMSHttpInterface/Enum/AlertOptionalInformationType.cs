/*
 * Numbers the optional details an alert can attach about a paper jam, from 0 to 5.
 */
using System;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface.Enum
{
    public enum AlertOptionalInformationType
    {
        JAM_FACTOR = 0,
        JAM_FEEDER = 1,
        JAM_TRAY = 2,
        JAM_PAPER_TYPE = 3,
        JAM_PAPER_SIZE = 4,
        JAM_PAPER_FACE = 5,
    }
}
