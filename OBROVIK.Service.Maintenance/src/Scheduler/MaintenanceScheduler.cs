/*
 * Creates one recurring MaintenanceJob per MaintenanceLevel and records each job in the common
 * data store. At initialization it walks every defined level and skips any level that already has
 * a stored job of the mapped type. This lets repeated activations avoid duplicates. Scheduling a
 * job builds a schedule from the level through MaintenanceSchedulerHelper and puts the level in
 * the job arguments. It then schedules the job on the clustered scheduler and persists the
 * returned job id with the level's job type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Common.Model;
using OBROVIK.Service.Maintenance.Scheduler.Abstract;
using OBROVIK.Utility.DomainModel.Maintenance;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;
using Microsoft.Extensions.Logging;

namespace OBROVIK.Service.Maintenance.Scheduler
{
    /// <summary>
    /// Implements the maintenance scheduler. This scheduler is responsible to initialize the jobs of type MaintenanceJob
    /// </summary>
    public class MaintenanceScheduler : IMaintenanceScheduler
    {
        private IClusteredScheduler _clusteredScheduler;
        private ICommonDataAccess _commonDataAccess;
        private ILogger<MaintenanceScheduler> _logger;
        public MaintenanceScheduler
                (
                    IClusteredScheduler scheduler,
                    ICommonDataAccess commonDataAccess,
                    ILogger<MaintenanceScheduler> logger
                )
        {
            // The logger is not checked for null; only the scheduler and data access are required.
            if (scheduler == null) throw new ArgumentNullException("clusteredScheduler");
            if(commonDataAccess == null) throw new ArgumentNullException("commonDataAccess");
            _clusteredScheduler = scheduler;
            _commonDataAccess = commonDataAccess;
            _logger = logger;
        }

        /// <summary>
        /// Schedules a maintenance job for every maintenance level
        /// The maintenance jobs get added if only they don't already exist
        /// </summary>
        public void InitializeMaintenanceJobs()
        {
            try
            {
                // Every defined level needs an entry in both MaintenanceLevelMap and
                // MaintenanceLevelFrequencyMap. A missing key raises KeyNotFoundException from the
                // map lookup below.
                var maintenanceLevels = Enum.GetValues(typeof(MaintenanceLevel)).Cast<MaintenanceLevel>();
                foreach (var maintenanceLevel in maintenanceLevels)
                {
                    var getJobResponse = _commonDataAccess.GetSystemLevelQuartzJobCount(MaintenanceSchedulerConstants.MaintenanceLevelMap[maintenanceLevel]);
                    // The existence check relies on records written by ScheduleMaintenanceJob, not
                    // on a query to the scheduler itself. A count of 1 or more skips the level.
                    if (getJobResponse > 0)
                    {
                        _logger.LogDebug("InitializeMaintenanceJob(): Found a job for level " + maintenanceLevel.ToString() + ", skipping this level in initialization");
                        continue;
                    }
                    this.ScheduleMaintenanceJob(maintenanceLevel);
                }
            }
            catch (InvalidOperationException e)
            {
                _logger.LogError("InitializeMaintenanceJobs(): Initialization of maintenance jobs failed with exception " + e.ToString());
            }
        }

        /// <summary>
        /// Creates a new maintenance job by scheduling a job of type MaintenanceJob
        /// The schedule is derived from the given level
        /// </summary>
        ///<param name="level">the level of the maintenance event</param>
        public void ScheduleMaintenanceJob(MaintenanceLevel level)
        {
            _logger.LogDebug("ScheduleMaintenanceJob(): Scheduling maintenance job of " + level.ToString() + " level");
            var helper = new MaintenanceSchedulerHelper();
            var jobSchedule = helper.GetScheduleTypeFromMaintenanceLevel(level);

            // The level is stored under MaintenanceLevelKey. MaintenanceJob reads it back with the
            // same key and parses its string form.
            var jobArguments = new JobArguments()
            {
                Arguments = new Dictionary<string, object>
                {
                    { MaintenanceSchedulerConstants.MaintenanceLevelKey, level }
                }
            };
            try
            {
                // The record is added only after ScheduleJob returns an id. If ScheduleJob throws,
                // nothing is stored and the level counts as missing at the next initialization.
                var jobId = _clusteredScheduler.ScheduleJob<MaintenanceJob>(jobArguments, jobSchedule);

                var job = new SystemLevelQuartzJob()
                {
                    QuartzJobID = jobId,
                    QuartzJobType = MaintenanceSchedulerConstants.MaintenanceLevelMap[level],
                    Timestamp = DateTime.UtcNow
                };
                _commonDataAccess.AddSystemLevelQuartzJob(job);
                _logger.LogDebug("ScheduleMaintenanceJob(): Successfully scheduled the job with id " + jobId + " ");
            }
            catch(Exception e)
            {
                // Failures are logged as warnings and not rethrown, so InitializeMaintenanceJobs
                // goes on to the next level.
                _logger.LogWarning("ScheduleMaintenanceJob(): Schedule maintenance job failed with exception " + e.ToString());
            }
        }
    }
}
