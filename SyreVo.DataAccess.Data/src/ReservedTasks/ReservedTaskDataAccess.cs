/*
 * Persists reserved tasks and their related data through the database controller. A task is stored
 * as JSON in the ReservedTasks row. The task's job names are a separate JSON dictionary, keyed by
 * job type, in the job_info column. The class also covers file ids per firmware package and
 * per-device status rows. Each method opens its own controller from the inherited settings and
 * connection string, and disposes it on return. Only SaveDevicesForReservedTask uses a
 * transaction. Saving a task clears its job info, so job names must be written after the task is
 * saved.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.Utility.Ioc;
using Newtonsoft.Json;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.ReservedTasks.Helpers;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.ReservedTasks;
using OBROVIK.DataAccess.DbController;
using System.Data;
using OBROVIK.DataAccess.DbController.Controller.Enums;
using SyreVo.DataAccess.Data.QueryBuildHelper;
using SyreVo.DataAccess.Data.QueryBuildHelper.Models;
using SyreVo.DataAccess.Data.QueryBuildHelper.Clause;
using OBROVIK.Utility.Common;

namespace SyreVo.DataAccess.Data.ReservedTasks
{
    public class ReservedTaskDataAccess : BaseDataAccess, IReservedTaskDataAccess
    {
        /// <summary>
        /// The logger is resolved from the IoC container on first use, not at construction.
        /// </summary>
        private readonly Lazy<ILogger<ReservedTaskDataAccess>> lazyLogger = IoC.Instance().GetLazy<ILogger<ReservedTaskDataAccess>>();
        private ILogger<ReservedTaskDataAccess> logger => lazyLogger.Value;

        public void SaveOrUpdateReservedTask(ReservedTask task)
        {
            logger.LogDebug("SaveTask(): task id " + task.Id);
            // The type is stored alongside the JSON so rows can be told apart without
            // deserializing.
            var taskType = task.GetTaskType();
            if (!taskType.HasValue)
            {
                logger.LogError($"SaveTask(): unsupported task type - {task.Request.OperationType}");
                return;
            }

            using (var controller = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = new[]
                {
                    controller.CreateParameter("taskId", task.Id),
                    controller.CreateParameter("taskType", taskType),
                    controller.CreateParameter("value", JsonConvert.SerializeObject(task))
                };

                // The upsert also resets job_info to NULL, so any job names recorded earlier for
                // this task are lost.
                controller.ExecuteNonQuery(ReservedTaskQueries.InsertOrUpdateReservedTaskInfo, parameters);
            }
        }

        public ReservedTask GetReservedTaskById(string taskId)
        {
            logger.LogDebug("GetTask(): retrieving task " + taskId);

            using (var controller = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = new[]
                {
                    controller.CreateParameter("taskId", taskId)
                };
                // Any non-string result, such as no row or a NULL value, counts as no task and
                // yields null.
                if (!(controller.ExecuteScalar(ReservedTaskQueries.GetTask, parameters) is string taskValue))
                {
                    logger.LogError("GetTask(): no task found");
                    return null;
                }

                var result = JsonConvert.DeserializeObject<ReservedTask>(taskValue);
                return result;
            }
        }

        public void UpdateJobNamesForReservedTask(string taskId, IDictionary<ReservedTaskJobType, string> jobs)
        {
            logger.LogDebug($"UpdateTaskJobInfo(): saving info for task {taskId}, {jobs.Count} job IDs");

            using (var controller = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = new[]
                {
                    controller.CreateParameter("taskId", taskId)
                };
                // A NULL job_info, as left by a fresh save, fails the string test, so only the
                // incoming jobs are stored.
                if (!(controller.ExecuteScalar(ReservedTaskQueries.GetTaskJobInfo, parameters) is string taskValue))
                {
                    logger.LogDebug($"UpdateTaskJobInfo(): no task info found");
                    taskValue = JsonConvert.SerializeObject(jobs);
                }
                else
                {
                    // Merges the incoming jobs into the stored ones. Keys already present are
                    // overwritten and others are kept, so stored {A:"x", B:"y"} plus {B:"z"}
                    // becomes {A:"x", B:"z"}.
                    var actualJobs = JsonConvert.DeserializeObject<Dictionary<ReservedTaskJobType, string>>(taskValue);
                    logger.LogDebug($"UpdateTaskJobInfo(): {actualJobs.Count} job info stored, updating");
                    foreach (var job in jobs)
                    {
                        actualJobs[job.Key] = job.Value;
                    }
                    taskValue = JsonConvert.SerializeObject(actualJobs);
                }

                parameters = new[]
                {
                    controller.CreateParameter("taskId", taskId),
                    controller.CreateParameter("jobInfo", taskValue)
                };

                // The statement only updates, so when no task row exists nothing is written and
                // only an error is logged.
                if (controller.ExecuteNonQuery(ReservedTaskQueries.UpdateTaskJobInfo, parameters) == 0)
                {
                    logger.LogError("UpdateTaskJobInfo(): update failed");
                }
            }
        }

        /// <summary>
        /// Single-entry form of the merge above; other job types already stored are kept.
        /// </summary>
        public void UpdateJobNameForReservedTask(string taskId, ReservedTaskJobType jobType, string jobName)
        {
            UpdateJobNamesForReservedTask(taskId, new Dictionary<ReservedTaskJobType, string>() { [jobType] = jobName });
        }

        public IReadOnlyCollection<string> GetJobNamesForReservedTask(string taskId)
        {
            logger.LogDebug("GetJobName(): retrieving name job for task " + taskId);

            using (var controller = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = new[]
                {
                    controller.CreateParameter("taskId", taskId)
                };

                if (!(controller.ExecuteScalar(ReservedTaskQueries.GetTaskJobInfo, parameters) is string taskValue))
                {
                    logger.LogError("GetJobName(): no task info found");
                    return null;
                }

                var result = JsonConvert.DeserializeObject<Dictionary<ReservedTaskJobType, string>>(taskValue);
                // Returns just the job names, without their types; null when no job info is
                // stored.
                return result.Values;
            }
        }

        public string GetJobNameForReservedTask(string taskId, ReservedTaskJobType jobType)
        {
            logger.LogDebug($"GetJobName(): retrieving name of job {jobType} for task {taskId}");

            using (var controller = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = new[]
                {
                    controller.CreateParameter("taskId", taskId)
                };

                if (!(controller.ExecuteScalar(ReservedTaskQueries.GetTaskJobInfo, parameters) is string taskValue))
                {
                    logger.LogError("GetJobName(): no task info found");
                    return null;
                }

                var result = JsonConvert.DeserializeObject<Dictionary<ReservedTaskJobType, string>>(taskValue);
                // An absent job type is logged and returned as null rather than thrown.
                if (!result.TryGetValue(jobType, out var jobName))
                {
                    logger.LogError("GetJobName(): no job was found");
                    return null;
                }

                return jobName;
            }
        }

        /// <summary>
        /// Upsert keyed on package id: a second call for the same package replaces its file id. A
        /// result of zero or fewer affected rows is only logged.
        /// </summary>
        public void SaveOrUpdateFileIdForPackage(string packageId, string fileId)
        {
            using (var controller = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = new[]
                {
                    controller.CreateParameter("packageId", packageId),
                    controller.CreateParameter("fileId", fileId),
                };
                if (controller.ExecuteNonQuery(ReservedTaskQueries.InsertOrUpdatePackageFileId, parameters) <= 0)
                {
                    logger.LogError("InsertStoredPackage: Updated 0 rows");
                }
            }
        }

        public string GetFileIdByPackage(string packageId)
        {
            using (var controller = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = new[]
                {
                    controller.CreateParameter("packageId", packageId)
                };
                // A null scalar result gives null; the cast requires the stored value to be a
                // string.
                return (string)controller.ExecuteScalar(ReservedTaskQueries.GetFileIdByPackageId, parameters);
            }
        }

        /// <summary>
        /// Replaces the task's whole device list with the given ids, each starting in Open status.
        /// An empty sequence leaves the task with no devices.
        /// </summary>
        public void SaveDevicesForReservedTask(string reservedTaskId, IEnumerable<string> devicesId)
        {
            using (var controller = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Delete and inserts share one transaction, so the commit happens only after every
                // insert succeeded.
                controller.BeginTransaction();

                var deleteParams = new[]
                {
                    controller.CreateParameter("taskId", reservedTaskId),
                };

                // Clears previous rows first, so repeated calls do not leave stale devices or hit
                // duplicates.
                controller.ExecuteNonQuery(ReservedTaskQueries.DeleteAllTaskDevices, deleteParams);

                foreach (var deviceId in devicesId)
                {
                    var insertParams = new[]
                    {
                        controller.CreateParameter("taskId", reservedTaskId),
                        controller.CreateParameter("status", TaskStatusType.Open),
                        controller.CreateParameter("deviceId", deviceId)
                    };

                    var countRowNumber = controller.ExecuteNonQuery(ReservedTaskQueries.InsertTaskDevices, insertParams);
                    // Each insert must affect exactly one row. Otherwise the exception leaves the
                    // method before Commit is reached.
                    if (countRowNumber != 1)
                    {
                        throw new InvalidOperationException($"Unexpected number of affected rows: {countRowNumber}");
                    }
                }

                controller.Commit();
            }
        }

        /// <summary>
        /// Throws unless exactly one row changes, so a device not registered for the task produces
        /// an exception.
        /// </summary>
        public void UpdateDeviceStatus(string reservedTaskId, string deviceId, TaskStatusType status)
        {
            using (var controller = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = new[]
                {
                    controller.CreateParameter("taskId", reservedTaskId),
                    controller.CreateParameter("deviceId", deviceId),
                    controller.CreateParameter("status", status)
                };

                var countRowNumber = controller.ExecuteNonQuery(ReservedTaskQueries.UpdateStatusForDevice, parameters);
                if (countRowNumber != 1)
                {
                    throw new InvalidOperationException($"Unexpected number of affected rows: {countRowNumber}");
                }
            }
        }

        /// <summary>
        /// Sets the status of every device of the task not already Completed or Closed. Matching no
        /// rows is not treated as an error.
        /// </summary>
        public void UpdateNotCompletedDeviceStatus(string reservedTaskId, TaskStatusType status)
        {
            using (var controller = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = new[]
                {
                    controller.CreateParameter("taskId", reservedTaskId),
                    controller.CreateParameter("status", status)
                };

                controller.ExecuteNonQuery(ReservedTaskQueries.UpdateStatusForUncompletedDevices, parameters);
            }
        }

        public List<ReservedTaskDeviceStatus> GetDevicesStatus(string reservedTaskId)
        {
            using (var controller = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = new[]
                {
                    controller.CreateParameter("taskId", reservedTaskId)
                };

                // Status is stored as the enum's integer value and cast back when read.
                return controller.SelectMultiple(ReservedTaskQueries.GetAllDevicesByTask, parameters,
                    reader => new ReservedTaskDeviceStatus
                    {
                        DeviceId = reader.GetString(reader.GetOrdinal("device_id")),
                        Status = (TaskStatusType)reader.GetInt32(reader.GetOrdinal("status"))
                    });
            }
        }
    }
}
