using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.Utility.DomainModel.TaskManager
{
    /// <summary>
    /// A task as the task manager keeps it, with the results of its operations per target.
    /// </summary>
    public class TaskDetailsResult
    {
        public TaskDetails TaskDetails { get; set; }

        public List<TargetOperationsResult> DeviceOperations { get; set; } = new List<TargetOperationsResult>();
    }

    public class TaskDetails
    {
        public int TaskId { get; set; }

        public string TaskName { get; set; }

        /// <summary>JSON of the ScheduleTaskRequest the task was created from.</summary>
        public string JsonDefinitions { get; set; }

        public List<OperationTarget> Targets { get; set; } = new List<OperationTarget>();

        /// <summary>Milliseconds since 1970 (UTC).</summary>
        public long? StartTime { get; set; }

        public long? FinishTime { get; set; }
    }

    public class TargetOperationsResult
    {
        public OperationTarget Target { get; set; }

        public List<OperationResultDetails> OperationDetails { get; set; } = new List<OperationResultDetails>();
    }

    public class OperationResultDetails
    {
        public OperationType OperationType { get; set; }

        public OperationStatus Status { get; set; }

        public OperationStatusInfo StatusInfo { get; set; }

        public string ResultJson { get; set; }
    }
}
