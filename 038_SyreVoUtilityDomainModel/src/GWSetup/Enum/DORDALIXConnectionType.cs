using System;

namespace SyreVo.Utility.DomainModel.GWSetup.Enum
{
    public enum DORDALIXConnectionType
    {
        DIRECT_CONNECTION = 0,
        PROXY_CONENCTION = 1,
        AUTO_DETECT = 2,
    }
}
