using SyreVo.Service.Gateway.DORDALIXSync.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using System;

namespace SyreVo.Service.Gateway.DORDALIXSync.Synchronizer
{
    public class AutoUpgradeSynchronizer : DORDALIXSyncBase<AutoUpgradeJob, AutoUpgradeSetting>
    {
        protected override JobType JobType => JobType.AutoUpgrade;

        protected override AgentProperty AgentProperty => AgentProperty.autoUpgradeSetting;

        /// <summary>
        /// Both `FirmwarePropertyProcessor` and `AutoUpgradeJob` are reponsible for submit the upgrade task;
        /// `FirmwarePropertyProcessor` is the firt entry and in this property, we have the firmware information (appVersion/deviceIds);
        /// `AutoUpgradeSynchronizer` defined in the AutoSync process which will call AutoUpgradeJob in infinite
        /// when we update the firmware `FirmwarePropertyProcessor` help to update the job related firmware information in DB.
        /// In chronological order, the `AutoUpgradeSynchronizer` always pickup a outdated version info and call the execution job
        /// which will obsolate the firmware upgrade procedure.
        /// </summary>
        protected override OBROVIK.Utility.Scheduler.Environment.Models.JobArguments CreateJobArgs(AutoUpgradeSetting model)
        {
            throw new NotSupportedException();
        }

        protected override OBROVIK.Utility.Scheduler.Environment.Models.JobSchedule CreateJobSchedule(AutoUpgradeSetting model)
        {
            throw new NotSupportedException();
        }

        protected override bool IsModelSame(AutoUpgradeSetting existed, AutoUpgradeSetting model)
        {
            throw new NotSupportedException();
        }
    }
}
