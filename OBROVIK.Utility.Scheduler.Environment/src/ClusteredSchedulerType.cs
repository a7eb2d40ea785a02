/*
 * ClusteredScheduler turns a job's value into text with ToString and uses it as the Quartz group
 * name, so renaming a member changes the group of jobs scheduled afterwards.
 */
namespace OBROVIK.Utility.Scheduler.Environment
{
    /// <summary>
    /// The scheduler (Quartz job group) a clustered job runs in.
    /// </summary>
    public enum ClusteredSchedulerType
    {
        System,
        SystemLevel,
        LocalServer,
        MaintenanceScheduler,
        Data_Cleaner_Service,
        DataProcessorScheduler,
        DeviceDataJobScheduler,
        EnhanceLogJobScheduler,
        /// <summary>
        /// Alias sharing EnhanceLogJobScheduler's value; the next member's value continues on from
        /// it.
        /// </summary>
        EnhanceLog = EnhanceLogJobScheduler,
        GWMaintenanceRestartScheduler,
        GeneralInfoJobScheduler,
        AgentLogSubmissionJobScheduler,
        AuditLogSubmissionJobScheduler,
        ReservedTaskScheduler,
        StoneCheckScheduler
    }
}
