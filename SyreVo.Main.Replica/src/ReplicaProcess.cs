/*
 * Fits the shared launcher process to the replica role by passing it replica-specific database and
 * web API initializers and the replica process type.
 */
using SyreVo.Main.LauncherCommon;
using SyreVo.Main.LauncherCommon.Models;
using SyreVo.Main.Replica.Initializers;

namespace SyreVo.Main.Replica
{
    internal class ReplicaProcess : SyreVoProcess
    {
        public ReplicaProcess(string[] commandLine) 
            : base(commandLine, new ReplicaDatabaseInitializer(), new ReplicaWebApiInitializer(), ProcessType.Replica)
        {
        }
    }
}
