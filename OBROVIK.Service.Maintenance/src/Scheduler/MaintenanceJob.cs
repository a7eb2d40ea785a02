/*
 * Runs one scheduled maintenance job. It reads the level stored in the job's data map, sends a
 * maintenance event for that level, then stamps the matching system-level job record with the
 * current UTC time. Any exception is logged and swallowed, so Execute completes normally even when
 * a run fails.
 */
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Common.Model;
using OBROVIK.Service.Maintenance.Abstract;
using OBROVIK.Utility.DomainModel.Maintenance;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using Microsoft.Extensions.Logging;
using Quartz;
using System;
using System.Threading.Tasks;

namespace OBROVIK.Service.Maintenance.Scheduler
{
    /// <summary>
    /// Responsible for sending maintenance events to the notification service
    /// </summary>
    public class MaintenanceJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.MaintenanceScheduler;
        public async Task Execute(IJobExecutionContext context)
        {
            // Dependencies are taken from the static IoC container on every run rather than
            // through a constructor.
            var logger = IoC.Instance().Get<ILogger<MaintenanceJob>>();
            var commonDataAccess = IoC.Instance().Get<ICommonDataAccess>();
            var instance = IoC.Instance().Get<IMaintenanceService>();
            try
            {
                MaintenanceLevel maintenanceLevel;
                // The scheduler stores the enum itself, so ToString yields its name, for example
                // "DataLakeMaintenance", which parses back. If parsing fails, maintenanceLevel is
                // left at default(MaintenanceLevel).
                Enum.TryParse<MaintenanceLevel>(context.JobDetail.JobDataMap.Get(MaintenanceSchedulerConstants.MaintenanceLevelKey).ToString(), out maintenanceLevel);

                logger.LogDebug("ExecuteMaintenanceJob(): Executing maintenance job of level " + maintenanceLevel.ToString());
                instance.SendMaintenanceEvent(maintenanceLevel);
                // The timestamp is written only after SendMaintenanceEvent returns without
                // throwing. The record is selected through MaintenanceLevelMap.
                commonDataAccess.UpdateSystemLevelQuartzJobTimestamp(DateTime.UtcNow, MaintenanceSchedulerConstants.MaintenanceLevelMap[maintenanceLevel]);
            }
            catch (Exception e)
            {
                logger.LogError("ExecuteMaintenanceJob(): Executing Maintenance Job failed with exception " + e.ToString());
            }
        }
    }
}
