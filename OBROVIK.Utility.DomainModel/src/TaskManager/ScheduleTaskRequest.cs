using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.Utility.DomainModel.TaskManager
{
    /// <summary>
    /// A task for the task manager: each operation is run on each target by the worker that executes the operation.
    /// </summary>
    public class ScheduleTaskRequest
    {
        public string TaskName { get; set; }

        public string Description { get; set; }

        public string CreatedBy { get; set; }

        public bool Persistent { get; set; }

        public TaskType TaskType { get; set; }

        public TaskTrigger Schedule { get; set; }

        public int Retries { get; set; }

        public bool IsEnabled { get; set; }

        public TriggerDefinition TriggerDefinition { get; set; }

        public List<Operation> Operations { get; set; } = new List<Operation>();

        public List<OperationTarget> Targets { get; set; } = new List<OperationTarget>();
    }
}
