using OBROVIK.Utility.DomainModel.TaskManager;
using System.Collections.Generic;

namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// Reads the tasks of the task manager ("Tasks", "Operations", "TempOperations").
    /// </summary>
    public interface ITaskDataAccess
    {
        /// <summary>Ids of the discovery tasks not finished yet, oldest first.</summary>
        IEnumerable<int> GetActiveDiscoveryTaskIds();

        string GetJsonDefinition(int taskId);

        TaskListResult GetTaskByTaskId(int taskId);

        /// <summary>The targets (IP address or host name) of a discovery task with their results.</summary>
        IEnumerable<DeviceInfoTaskResultDownload> GetGatewayDiscoveryInfoForTaskDownload(int taskId);

        /// <summary>The devices (by device id) of a task with their results.</summary>
        IEnumerable<DeviceInfoTaskResultDownload> GetDeviceInfoForTaskDownload(int taskId);
    }
}
