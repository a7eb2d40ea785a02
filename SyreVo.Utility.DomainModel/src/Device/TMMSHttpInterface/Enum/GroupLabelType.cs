/*
 * Group level labels from RHQ 0 to GENERIC 4, with one value each.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum GroupLabelType
    {
        RHQ = 0,
        SC = 1,
        DEALER = 2,
        CUSTOMER = 3,
        GENERIC = 4,
    }
}
