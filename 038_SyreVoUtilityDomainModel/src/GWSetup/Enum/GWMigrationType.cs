using System;

namespace SyreVo.Utility.DomainModel.GWSetup.Enum
{
    public enum GWMigrationType
    {
        NONE = 0,
        MANUAL,
        REMOTE,
    }
}
