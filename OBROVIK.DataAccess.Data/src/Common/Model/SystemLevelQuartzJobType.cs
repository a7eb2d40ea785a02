/*
 * Lists the job types whose integer values are stored in the job entry table. The database holds
 * the numbers, not the names, so changing a value here changes how existing rows are read.
 */
namespace OBROVIK.DataAccess.Data.Common.Model
{
    /// <summary>
    /// Types of the system level Quartz jobs (stored as INTEGER in "SystemLevelQuartzJobEntry"."quartz_job_type").
    /// </summary>
    public enum SystemLevelQuartzJobType
    {
        Cleanup_job = 0,
        AutoUpdateJob = 1,
        AutoUpdateKFSsync = 2,
        /// <summary>
        /// Alias of AutoUpdateJob: both names share value 1, so rows stored under either read back
        /// alike.
        /// </summary>
        AutoUpdatePackageCheckForUpgradeJob = AutoUpdateJob,
        StoneCheck = 4,
        /// <summary>
        /// Alias of StoneCheck with value 4; no member has the value 3 or 5.
        /// </summary>
        SinglePointCommunicationMonitorJob = StoneCheck,
        GatewayReservedTaskSyncJob = 6,
        DataSenderJob = 7,
        ConsolidationLayerMaintenance = 8,
        DataLakeMaintenance = 9,
        DataPipelineMaintenance = 10,
        DataMetricsMaintenance = 11,
        DataProfilingMaintenance = 12,
        AppPermissionsBehavior = 13,
        AppRuntimeFeatureModel = 14,
        ApplicationCrashLogsInfoModel = 15,
        ApplicationForegroundServiceInfoModel = 16,
        ApplicationInventoryResult = 17,
        ApplicationsThreadCountInfoModel = 18,
        BackgroundAppDetails = 19,
        BatteryHealthInfoModel = 20,
        CPUSnapshotFeatureModel = 21,
        ClipboardManagerBehaviorCollector = 22,
        DisplayStateBehaviorCollector = 23,
        ForegroundAppUsageBehavior = 24,
        GlobalAlarmsBehavior = 25,
        NfcAdapterBehaviorCollector = 26,
        PackageBehavior = 27,
        RunningServiceConfigurationInformation = 28,
        RunningServicesFeatureModel = 29,
        SensorManagerBehavior = 30
    }
}
