/*
 * Automatic firmware upgrade job that keeps its base class's flow but reads the firmware package
 * from the task's firmware-upgrade operation, getting null if any link is missing.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.ReservedTasks;
using Quartz;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs
{
    public class AutoFirmwareUpgradeSyncJob : FirmwareUpgradeSyncJob
    {
        public override ReservedTaskJobType ReservedJobType => ReservedTaskJobType.AutoFirmwareUpgrade;

        protected override FirmwarePackage GetFirmwarePackage(ReservedTask task)
        {
            return task.Request?.ReservedTaskOperation?.FwUpgradeTa?.FirmwarePackage;
        }
    }
}
