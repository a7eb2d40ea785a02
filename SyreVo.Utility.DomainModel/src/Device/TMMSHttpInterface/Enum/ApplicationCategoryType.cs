/*
 * Categorises device applications with values 0 to 5 first. Management aliases DEVICE_MANAGEMENT,
 * 3, and distinct values resume at Unknown 6 and run to Fax 16, so Unknown is not the default.
 */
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
        Management = DEVICE_MANAGEMENT,
        Unknown = 6,
        Administration = 7,
        Utility = 8,
        Dispatcher = 9,
        Other = 10,
        Copy = 11,
        Scan = 12,
        Print = 13,
        Link = 14,
        Tool = 15,
        Fax = 16,
    }
}
