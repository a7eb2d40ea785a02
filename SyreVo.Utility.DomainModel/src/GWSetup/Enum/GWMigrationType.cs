/*
 * The migration mode. Implicit numbering gives NONE 0, MANUAL 1, REMOTE 2 and
 * AutomaticUpgradingToKBF 3, and explicit values continue from 4 to 6.
 */
using System;

namespace SyreVo.Utility.DomainModel.GWSetup.Enum
{
    public enum GWMigrationType
    {
        NONE = 0,
        MANUAL,
        REMOTE,
        AutomaticUpgradingToKBF,
        registeration = NONE,
        migrate = MANUAL,
        Migration = MANUAL,
        MigrateAndInstall = 4,
        MigrateOnly = 5,
        RegistrationWithUnInstall = 6,
    }
}
