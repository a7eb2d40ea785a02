/*
 * Builds the job schedule for a maintenance level. The repeat interval comes from the level's day
 * count, and the first run is set one minute after the current UTC time.
 */
using OBROVIK.Utility.DomainModel.Maintenance;
using OBROVIK.Utility.Scheduler.Environment.Models;
using System;

namespace OBROVIK.Service.Maintenance.Scheduler
{
    public class MaintenanceSchedulerHelper
    {
        public JobSchedule GetScheduleTypeFromMaintenanceLevel(MaintenanceLevel maintenanceLevel)
        {
            // Throws KeyNotFoundException for a level missing from the frequency map. For example,
            // DataMetricsMaintenance gives 7, which becomes a 7-day RepetitionInterval.
            var repeatFrequency = MaintenanceSchedulerConstants.MaintenanceLevelFrequencyMap[maintenanceLevel];

            var jobSchedule = new JobSchedule
            {
                JobStartTime = DateTime.UtcNow.AddMinutes(1),
                Type = ScheduleType.Monthly,
                RepetitionInterval = new TimeSpan(repeatFrequency, 0, 0, 0)
            };

            return jobSchedule;
        }
    }
}
