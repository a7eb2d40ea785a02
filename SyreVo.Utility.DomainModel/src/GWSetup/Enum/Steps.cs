/*
 * Gateway setup wizard steps numbered implicitly from EULA 0 to CONNECTIONMODE 8, followed by one
 * alias per step in the same order.
 */
using System;

namespace SyreVo.Utility.DomainModel.GWSetup.Enum
{
    public enum Steps
    {
        EULA = 0, 
        CONNECTION,
        REGISTRATIONINFO,
        REVIEW,
        /// <summary>
        /// Values follow declaration order, so REGISTERED 4 sorts below REGISTERING 5.
        /// </summary>
        REGISTERED,
        REGISTERING,
        RESETTING,
        REGISTRATIONERROR,
        CONNECTIONMODE,
        EulaAccepted = EULA,
        Connection = CONNECTION,
        Registration = REGISTRATIONINFO,
        End = REVIEW,
        Finished_Registration = REGISTERED,
        Registering = REGISTERING,
        Resetting = RESETTING,
        RegistrationError = REGISTRATIONERROR,
        Mode = CONNECTIONMODE,
    }
}
