using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.ReservedTasks;
using System.Collections.Generic;

namespace SyreVo.DataAccess.Data.Abstract
{
    /// <summary>
    /// Defines methods to access data for reserved firmware tasks.
    /// </summary>
    public interface IReservedTaskDataAccess
    {
        /// <summary>
        /// Gets the reserve task by its id.
        /// </summary>
        /// <param name="taskId">The id of the reserved task.</param>
        /// <returns>Reserved task.</returns>
        ReservedTask GetReservedTaskById(string taskId);

        /// <summary>
        /// Saves or updates the reserved task.
        /// </summary>
        /// <param name="task">The task to save.</param>
        void SaveOrUpdateReservedTask(ReservedTask task);

        /// <summary>
        /// Gets the identifier of the file for given package id.
        /// </summary>
        /// <param name="packageId">The package identifier.</param>
        /// <returns>File id for package; otherwise <c>null</c>.</returns>
        string GetFileIdByPackage(string packageId);

        /// <summary>
        /// Saves or updates the file id for specified package id.
        /// </summary>
        /// <param name="packageId">The package identifier.</param>
        /// <param name="fileId">The file identifier.</param>
        void SaveOrUpdateFileIdForPackage(string packageId, string fileId);

        /// <summary>
        /// Gets the jobs that belong to the reserved task.
        /// </summary>
        /// <param name="taskId">The reserved task id to get jobs for.</param>
        /// <returns>The set of jobs that belong to the reserved task.</returns>
        IReadOnlyCollection<string> GetJobNamesForReservedTask(string taskId);

        /// <summary>
        /// Gets the job name that belongs to the reserved task.
        /// </summary>
        /// <param name="taskId">The reserved task id to get jobs for.</param>
        /// <param name="jobType">The job type.</param>
        /// <returns>The job name that belong to the reserved task.</returns>
        string GetJobNameForReservedTask(string taskId, ReservedTaskJobType jobType);

        /// <summary>
        /// Updates job name for the reserved task.
        /// </summary>
        /// <param name="taskId">The reserved task id to get jobs for.</param>
        /// <param name="jobType">The reserved task job type.</param>
        /// <param name="jobName">The job name to save with specified job type.</param>
        void UpdateJobNameForReservedTask(string taskId, ReservedTaskJobType jobType, string jobName);

        /// <summary>
        /// Sets the job names for the reserved task.
        /// </summary>
        /// <param name="taskId">The reserved task id to get jobs for.</param>
        /// <param name="jobs">The job names for reserved task by its job type.</param>
        void UpdateJobNamesForReservedTask(string taskId, IDictionary<ReservedTaskJobType, string> jobs);

        /// <summary>
        /// Gets the device status of reserved task
        /// </summary>
        /// <returns>set of reserved tasks</returns>
        List<ReservedTaskDeviceStatus> GetDevicesStatus(string reservedTaskId);

        /// <summary>
        /// saves the reserved tasks devices
        /// </summary>
        void SaveDevicesForReservedTask(string reservedTaskId, IEnumerable<string> devicesId);

        void UpdateDeviceStatus(string reservedTaskId, string deviceId, TaskStatusType status);

        void UpdateNotCompletedDeviceStatus(string reservedTaskId, TaskStatusType status);
    }
}
