/*
 * License state: NOT_USED 0, TRIAL 1 or OFFICIAL 2.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum LicenseType
    {
        NOT_USED = 0,
        TRIAL = 1,
        OFFICIAL = 2,
    }
}
