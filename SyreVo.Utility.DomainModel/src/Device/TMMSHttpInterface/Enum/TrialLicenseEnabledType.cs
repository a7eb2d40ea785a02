/*
 * Whether a trial license can be enabled, 0 or 1. On and True both alias CAN_BE_ENABLED.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum TrialLicenseEnabledType
    {
        CANNOT_BE_ENABLED = 0,
        CAN_BE_ENABLED = 1,
        Off = CANNOT_BE_ENABLED,
        On = CAN_BE_ENABLED,
        True = CAN_BE_ENABLED,
    }
}
