/*
 * The install state of an option kit, NOT_INSTALLED 0 or INSTALLED 1, with NotApplied and Applied
 * as aliases.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum OptionKitStatusType
    {
        NOT_INSTALLED = 0,
        INSTALLED = 1,
        NotApplied = NOT_INSTALLED,
        Applied = INSTALLED,
    }
}
