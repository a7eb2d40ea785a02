/*
 * Master-process database initializer whose only override defers straight to the shared
 * DatabaseInitializer, so its behaviour is unchanged.
 */
using OBROVIK.Main.Bootstrapper;

using SyreVo.Main.LauncherCommon.Initializers;

namespace SyreVo.Main.Master.Initializers
{
    sealed class MasterDatabaseInitializer : DatabaseInitializer
    {
        protected override bool InitializeDatabase(Bootstrapper bootstrapper)
        {
            return base.InitializeDatabase(bootstrapper);
        }
    }
}
