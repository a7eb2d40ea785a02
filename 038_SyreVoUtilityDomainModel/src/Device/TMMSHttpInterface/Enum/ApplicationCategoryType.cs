using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum ApplicationCategoryType
    {
        ACCOUNTING = 0,
        CAPTURE = 1,
        USABILITY = 2,
        DEVICE_MANAGEMENT = 3,
        SECURITY = 4,
        MOBILE_APPLICATION = 5,
    }
}
