/*
 * Holds the shared lookup data for maintenance scheduling. It defines the job-data key that
 * carries the level from the scheduler into each job run. One map links each level to the
 * persisted job type used for counting, recording and timestamping jobs. A second map gives each
 * level's repeat interval in days.
 */
using OBROVIK.DataAccess.Data.Common.Model;
using OBROVIK.Utility.DomainModel.Maintenance;
using System.Collections.Generic;

namespace OBROVIK.Service.Maintenance.Scheduler
{
    public class MaintenanceSchedulerConstants
    {
        /// <summary>
        /// The same key must be used when the scheduler writes the job arguments and when
        /// MaintenanceJob reads its JobDataMap. Otherwise the stored level is not found.
        /// </summary>
        public static string MaintenanceLevelKey = "maintenanceLevel";
        /// <summary>
        /// Looked up by the scheduler's existence check, by the job record it adds, and by the
        /// timestamp update in MaintenanceJob. Any level without an entry makes those lookups throw
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<MaintenanceLevel, SystemLevelQuartzJobType> MaintenanceLevelMap
                                                               = new Dictionary<MaintenanceLevel, SystemLevelQuartzJobType>()
                                                                 {
                                                                       { MaintenanceLevel.ConsolidationLayerMaintenance, SystemLevelQuartzJobType.ConsolidationLayerMaintenance},
                                                                       { MaintenanceLevel.DataLakeMaintenance, SystemLevelQuartzJobType.DataLakeMaintenance},
                                                                       { MaintenanceLevel.DataPipelineMaintenance, SystemLevelQuartzJobType.DataPipelineMaintenance},
                                                                       { MaintenanceLevel.DataMetricsMaintenance, SystemLevelQuartzJobType.DataMetricsMaintenance},
                                                                       { MaintenanceLevel.DataProfilingMaintenance, SystemLevelQuartzJobType.DataProfilingMaintenance},
                                                                 };

        /// <summary>
        /// Values are whole days. MaintenanceSchedulerHelper turns them into a TimeSpan, so
        /// DataLakeMaintenance at 21 repeats every 21 days and DataProfilingMaintenance at 1
        /// repeats daily.
        /// </summary>
        public static Dictionary<MaintenanceLevel, int> MaintenanceLevelFrequencyMap 
                                                                      = new Dictionary<MaintenanceLevel, int>()
                                                                      {
                                                                            { MaintenanceLevel.ConsolidationLayerMaintenance, 30 },
                                                                            { MaintenanceLevel.DataLakeMaintenance, 21 },
                                                                            { MaintenanceLevel.DataPipelineMaintenance, 14 },
                                                                            { MaintenanceLevel.DataMetricsMaintenance, 7 },
                                                                            { MaintenanceLevel.DataProfilingMaintenance, 1 },
                                                                      };
    }
}
