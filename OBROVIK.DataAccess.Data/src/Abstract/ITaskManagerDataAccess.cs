using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// The task manager's store: "Tasks" and one "Operations" row per operation and target.
    /// </summary>
    public interface ITaskManagerDataAccess
    {
        /// <summary>Stores the task with its operations (not run yet) and returns its id.</summary>
        int AddTask(ScheduleTaskRequest request, string jsonDefinition);

        void SetTaskStatus(int taskId, Status status);

        void SetOperationResult(int taskId, OperationTarget target, OperationType operationType, OperationStatus status, OperationStatusInfo statusInfo, string jsonResult);

        /// <summary>The task with the operations per target; null when there is no such task.</summary>
        TaskDetailsResult GetTaskDetails(int taskId, out Status? status);
    }
}
