/*
 * Toner slot layouts, single or dual, from SINGLE_K1 0 to DUAL_CMY1K2 6, with one value each.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum TonerInstallPattern
    {
        SINGLE_K1 = 0,
        SINGLE_CMYK1 = 1,
        DUAL_K1 = 2,
        DUAL_K2 = 3,
        DUAL_CMYK1 = 4,
        DUAL_CMYK2 = 5,
        DUAL_CMY1K2 = 6,
    }
}
