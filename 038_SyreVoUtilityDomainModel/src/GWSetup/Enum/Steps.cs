using System;

namespace SyreVo.Utility.DomainModel.GWSetup.Enum
{
    public enum Steps
    {
        EULA = 0, 
        CONNECTION,
        REGISTRATIONINFO,
        REVIEW,
        REGISTERED,
        REGISTERING,
        RESETTING,
        REGISTRATIONERROR,
        CONNECTIONMODE
    }
}
