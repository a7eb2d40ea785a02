/*
 * Policy manager features: two pull-printing modes at 0 and 1, and two send-to-me targets at 2 and
 * 3.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum PolicyManagerFunctionType
    {
        ADVANCED_PULL_PRINTING = 0,
        SIMPLE_PULL_PRINTING = 1,
        SEND_TO_ME_SMB = 2,
        SEND_TO_ME_EMAIL = 3,
    }
}
