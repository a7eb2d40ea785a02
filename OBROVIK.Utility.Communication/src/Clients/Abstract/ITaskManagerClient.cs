using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.TaskManager;

namespace OBROVIK.Utility.Communication.Clients.Abstract
{
    /// <summary>
    /// Client of the task manager, which hands each operation of a task to the worker that executes it.
    /// </summary>
    public interface ITaskManagerClient
    {
        Task<int> ScheduleTask(ScheduleTaskRequest request);

        Task<string> GenerateTaskName(string pattern);

        Task<TaskStatusResult> CheckTaskProgress(int taskId);

        Task<TaskDetailsResult> GetTaskDetailsWithResult(int taskId);

        Task CancelTask(int taskId);
    }
}
