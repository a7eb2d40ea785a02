/*
 * Defines the master process by wiring the master database and web API initializers into the
 * shared process base, tagged as ProcessType.Master.
 */
using SyreVo.Main.LauncherCommon;
using SyreVo.Main.LauncherCommon.Models;
using SyreVo.Main.Master.Initializers;

namespace SyreVo.Main.Master
{
    class MasterProcess : SyreVoProcess
    {
        public MasterProcess(string[] commandLine)
            : base(commandLine, new MasterDatabaseInitializer(), new MasterWebApiInitializer(), ProcessType.Master)
        {
            //no op
        }
    }
}
