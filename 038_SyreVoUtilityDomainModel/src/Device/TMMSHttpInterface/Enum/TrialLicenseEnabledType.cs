using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum TrialLicenseEnabledType
    {
        CANNOT_BE_ENABLED = 0,
        CAN_BE_ENABLED = 1,
    }
}
