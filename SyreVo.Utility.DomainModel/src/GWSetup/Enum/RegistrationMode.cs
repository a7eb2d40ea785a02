/*
 * The gateway registration mode, AUTO 0 or MANUAL 1, with PreConfigured and Pin as aliases.
 */
using System;

namespace SyreVo.Utility.DomainModel.GWSetup.Enum
{
    public enum RegistrationMode
    {
        AUTO = 0,
        MANUAL,
        PreConfigured = AUTO,
        Pin = MANUAL,
    }
}
