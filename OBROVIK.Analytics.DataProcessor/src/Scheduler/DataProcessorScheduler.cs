/*
 * Schedules one periodic DataProcessorJob per data model type and records each in the common data
 * store as a system-level Quartz job, so enable, disable and status checks read that store rather
 * than the scheduler. ToQuartzJobType links each DataModelType to its stored job type. Enabling is
 * skipped when the stored job count already matches; disabling removes whatever stored jobs exist.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using OBROVIK.Analytics.DataModel;
using OBROVIK.Analytics.DataProcessor.Scheduler.Abstract;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Common.Model;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;

namespace OBROVIK.Analytics.DataProcessor.Scheduler
{
    public class DataProcessorScheduler : IDataProcessorScheduler
    {
        private IClusteredScheduler _clusteredScheduler;
        private ICommonDataAccess _commonDataAccess;
        private ILogger<DataProcessorScheduler> _logger;

        /// <summary>
        /// Both dependencies are required; the logger is taken from the IoC container instead of
        /// being passed in.
        /// </summary>
        public DataProcessorScheduler(IClusteredScheduler clusteredScheduler, ICommonDataAccess commonDataAccess)
        {
            if (clusteredScheduler == null)
            {
                throw new ArgumentNullException(nameof(clusteredScheduler));
            }

            if (commonDataAccess == null)
            {
                throw new ArgumentNullException(nameof(commonDataAccess));
            }
            _clusteredScheduler = clusteredScheduler;
            _commonDataAccess = commonDataAccess;
            _logger = IoC.Instance().Get<ILogger<DataProcessorScheduler>>();
        }


        public void DisableDataProcessorJobs()
        {
            // Each type is handled in its own try, so one failure is logged and the remaining
            // types are still removed.
            foreach (var quartzJobType in DataProcessorSchedulerConstants.ToQuartzJobType.Values)
            {
                try
                {
                    var qjob = _commonDataAccess.GetSystemLevelQuartzJob(quartzJobType);
                    if (qjob != null)
                    {
                        // The scheduler entry is removed first, then the stored record, which is
                        // what AreProcessorJobsEnabled counts.
                        _clusteredScheduler.UnscheduleJob<DataProcessorJob>(qjob.QuartzJobID);
                        _commonDataAccess.RemoveSystemLevelQuartzJob(qjob.QuartzJobType);
                    }
                }
                catch (Exception e)
                {
                    // Quartz job disable failure exception not required
                    _logger.LogWarning("DataProcessorScheduler.DisableJobs exception " + e.ToString());
                }
            }
        }

        public void EnableDataProcessorJobs()
        {
            // All-or-nothing check: if even one type lacks a stored job, scheduling is attempted
            // for every type.
            if (this.AreProcessorJobsEnabled()) return;

            foreach (var modelType in Enum.GetValues(typeof(DataModelType)))
            {
                // Undefined has no job type mapping and is never scheduled.
                if ((DataModelType)modelType == DataModelType.Undefined) continue;

                var arguments = new JobArguments()
                {
                    Arguments = new Dictionary<string, object> { { DataProcessorSchedulerConstants.DataProcessingType, modelType } }
                };
                var schedule = new JobSchedule()
                {
                    Type = ScheduleType.Periodic,
                    RepetitionInterval = TimeSpan.FromDays(2)
                };

                try
                {
                    var quartzJobId = _clusteredScheduler.ScheduleJob<DataProcessorJob>(arguments, schedule);
                    var qjob = new SystemLevelQuartzJob()
                    {
                        QuartzJobID = quartzJobId,
                        QuartzJobType = DataProcessorSchedulerConstants.ToQuartzJobType[(DataModelType)modelType],
                        Timestamp = DateTime.UtcNow
                    };
                    _commonDataAccess.AddSystemLevelQuartzJob(qjob);
                }
                catch (Exception e) // If scheduling job type thows exception, for example job is alrady scheduled
                {
                    _logger.LogWarning("DataProcessorScheduler.EnableJobs exception " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Compares the sum of stored job counts across all mapped types with the enum's member
        /// count minus one for Undefined; for example, an enum of 19 names expects 18 stored jobs
        /// in total.
        /// </summary>
        public bool AreProcessorJobsEnabled()
        {
            var totalQuartzJobTypes = Enum.GetNames(typeof(DataModelType)).Length - 1;
            var isEnabled = 0;

            foreach (var quartzJobType in DataProcessorSchedulerConstants.ToQuartzJobType.Values)
            {
                isEnabled += _commonDataAccess.GetSystemLevelQuartzJobCount(quartzJobType);
            }

            return totalQuartzJobTypes == isEnabled;
        }
    }

    internal class DataProcessorSchedulerConstants
    {
        /// <summary>
        /// Job data key written by EnableDataProcessorJobs and read by DataProcessorJob.
        /// </summary>
        public const string DataProcessingType = "dataProcessingType";

        /// <summary>
        /// Static field shared by the scheduler and the job; it omits Undefined, and the count
        /// check in AreProcessorJobsEnabled relies on every other enum member appearing here.
        /// </summary>
        public static Dictionary<DataModelType, SystemLevelQuartzJobType> ToQuartzJobType =
            new Dictionary<DataModelType, SystemLevelQuartzJobType>()
            {
                {DataModelType.AppPermissionsBehavior, SystemLevelQuartzJobType.AppPermissionsBehavior},
                {DataModelType.AppRuntimeFeatureModel, SystemLevelQuartzJobType.AppRuntimeFeatureModel},
                {DataModelType.CPUSnapshotFeatureModel, SystemLevelQuartzJobType.CPUSnapshotFeatureModel},
                {DataModelType.ForegroundAppUsageBehavior, SystemLevelQuartzJobType.ForegroundAppUsageBehavior},
                {DataModelType.GlobalAlarmsBehavior, SystemLevelQuartzJobType.GlobalAlarmsBehavior},
                {DataModelType.PackageBehaviorModel, SystemLevelQuartzJobType.PackageBehavior},
                {DataModelType.RunningServiceConfigurationInformation, SystemLevelQuartzJobType.RunningServiceConfigurationInformation},
                {DataModelType.RunningServicesFeatureModel, SystemLevelQuartzJobType.RunningServicesFeatureModel},
                {DataModelType.SensorManagerBehaviorModel, SystemLevelQuartzJobType.SensorManagerBehavior },
                {DataModelType.ApplicationInventoryResult,SystemLevelQuartzJobType.ApplicationInventoryResult },
                {DataModelType.BackgroundAppDetails,SystemLevelQuartzJobType.BackgroundAppDetails },
                {DataModelType.ApplicationCrashLogsInfoModel,SystemLevelQuartzJobType.ApplicationCrashLogsInfoModel },
                {DataModelType.ApplicationForegroundServiceInfoModel,SystemLevelQuartzJobType.ApplicationForegroundServiceInfoModel },
                {DataModelType.ApplicationsThreadCountInfoModel,SystemLevelQuartzJobType.ApplicationsThreadCountInfoModel },
                {DataModelType.BatteryHealthInfoModel,SystemLevelQuartzJobType.BatteryHealthInfoModel },
                {DataModelType.ClipboardManagerBehaviorCollector,SystemLevelQuartzJobType.ClipboardManagerBehaviorCollector },
                {DataModelType.DisplayStateBehaviorCollector,SystemLevelQuartzJobType.DisplayStateBehaviorCollector },
                {DataModelType.NfcAdapterBehaviorCollector,SystemLevelQuartzJobType.NfcAdapterBehaviorCollector }
            };
    }

}
