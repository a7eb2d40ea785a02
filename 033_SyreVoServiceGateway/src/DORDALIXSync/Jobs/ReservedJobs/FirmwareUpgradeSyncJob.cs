using System;
using System.Threading.Tasks;
using KDM.Service.FirmwareUpgrade.Service.Abstract;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Internal;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.ReservedTasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs
{
    /// <summary>Reserved task "firmware upgrade": hands the task's firmware package to the device firmware upgrade.</summary>
    public class FirmwareUpgradeSyncJob : BaseReservedTaskJob
    {
        public override ReservedTaskJobType ReservedJobType => ReservedTaskJobType.FirmwareUpgrade;

        protected virtual FirmwarePackage GetFirmwarePackage(ReservedTask task)
        {
            return task.Request?.ReservedTaskOperation?.FwUpgrade?.FirmwarePackage;
        }

        protected override async Task StartReservedTaskAsync(string[] devicesId, ReservedTask task)
        {
            FirmwarePackage package = GetFirmwarePackage(task);
            if (package == null)
            {
                throw new Exception($"Reserved task {task.Id} has no firmware package");
            }

            await IoC.Instance().GetRequiredService<IFirmwareUpgradeService>().ScheduleReservedTaskFirmwareUpgrade(devicesId, package, task.Id);
        }
    }
}
