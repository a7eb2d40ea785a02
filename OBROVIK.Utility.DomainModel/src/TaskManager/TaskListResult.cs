/*
 * One row of a task list: the task's id, name, description, creator, definition JSON, flags, type,
 * times, status and target info. Unlike TaskDetailsResult it carries no per-target operation
 * results, so it can be listed without them.
 */
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.Utility.DomainModel.TaskManager
{
    public class TaskListResult
    {
        public int TaskId { get; set; }

        public string TaskName { get; set; }

        public string TaskDescription { get; set; }

        public string CreatedBy { get; set; }

        public string JsonDefinitions { get; set; }

        public bool IsPersistent { get; set; }

        public bool IsEnabled { get; set; }

        public TaskType TaskType { get; set; }

        /// <summary>
        /// CreateTime is required, while start, finish and scheduled times are nullable, so a task
        /// that has not started, finished or been scheduled carries null there.
        /// </summary>
        public long CreateTime { get; set; }

        public long? StartTime { get; set; }

        public long? FinishTime { get; set; }

        public long? ScheduledTime { get; set; }

        public int? StatusId { get; set; }

        public bool SendNotification { get; set; }

        public int RetryCheck { get; set; }

        public TargetTypeInfo TargetTypeInfo { get; set; }
    }
}
