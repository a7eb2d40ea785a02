/*
 * The connection route, with three distinct values: DIRECT_CONNECTION 0, PROXY_CONENCTION 1 and
 * AUTO_DETECT 2, each with several aliases. The default is the direct route, and parsing an alias
 * such as LAN or UserProxy returns its base value.
 */
using System;

namespace SyreVo.Utility.DomainModel.GWSetup.Enum
{
    public enum DORDALIXConnectionType
    {
        DIRECT_CONNECTION = 0,
        PROXY_CONENCTION = 1,
        AUTO_DETECT = 2,
        Direct = DIRECT_CONNECTION,
        DirectConnect = DIRECT_CONNECTION,
        DORDALIXOverWan = DIRECT_CONNECTION,
        AppConfiguration = DIRECT_CONNECTION,
        LAN = DIRECT_CONNECTION,
        Proxy = PROXY_CONENCTION,
        ConnectThroughProxy = PROXY_CONENCTION,
        DORDALIXOverProxy = PROXY_CONENCTION,
        UserProxy = PROXY_CONENCTION,
        IntranetProxy = PROXY_CONENCTION,
        AutoDetect = AUTO_DETECT,
        MicrosoftProxy = AUTO_DETECT,
        Internet = AUTO_DETECT,
    }
}
