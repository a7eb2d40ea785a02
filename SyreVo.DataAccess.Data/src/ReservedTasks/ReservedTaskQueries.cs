/*
 * Holds the SQL texts used by ReservedTaskDataAccess. The named parameters must match the names
 * that class passes to CreateParameter. The upserts use UPDATE OR INSERT ... MATCHING on the key
 * column, and the single-row reads use SELECT FIRST 1.
 */
using System;

namespace SyreVo.DataAccess.Data.ReservedTasks
{
    internal static class ReservedTaskQueries
    {
        /// <summary>
        /// Writes job_info as NULL on every insert or update, clearing stored job names.
        /// </summary>
        public static readonly string InsertOrUpdateReservedTaskInfo = 
@"UPDATE OR INSERT INTO ""ReservedTasks""
(""task_id"", ""task_type"", ""value"", ""job_info"")
VALUES (@taskId, @taskType, @value, NULL)
MATCHING (""task_id"");";

        /// <summary>
        /// Changes only an existing row and never creates one.
        /// </summary>
        public static readonly string UpdateTaskJobInfo = 
@"UPDATE ""ReservedTasks""
SET ""job_info"" = @jobInfo
WHERE ""task_id"" = @taskId;";

        public static readonly string GetTask =
@"SELECT FIRST 1 ""value""
FROM ""ReservedTasks""
WHERE ""task_id"" = @taskId;";

        public static readonly string GetTaskJobInfo =
@"SELECT FIRST 1 ""job_info""
FROM ""ReservedTasks""
WHERE ""task_id"" = @taskId;";

        public static readonly string InsertOrUpdatePackageFileId =
@"UPDATE OR INSERT INTO ""ReservedTasksFwPackages""
(""package_id"", ""file_id"")
VALUES (@packageId, @fileId)
MATCHING (""package_id"");";

        public static readonly string GetFileIdByPackageId =
@"SELECT FIRST 1 ""file_id""
FROM ""ReservedTasksFwPackages""
WHERE ""package_id"" = @packageId;";

        public static readonly string InsertTaskDevices =
@"INSERT INTO ""ReservedTasksDevices""
(""task_id"", ""device_id"", ""status"")
VALUES (@taskId, @deviceId, @status);";

        public static readonly string DeleteAllTaskDevices =
@"DELETE FROM ""ReservedTasksDevices""
WHERE ""task_id"" = @taskId;";

        public static readonly string UpdateStatusForDevice =
@"UPDATE ""ReservedTasksDevices""
SET ""status"" = @status
WHERE ""task_id"" = @taskId AND ""device_id"" = @deviceId;";

        /// <summary>
        /// The Completed and Closed integer values are built into the SQL text once, when the class
        /// is initialized; they are not passed as parameters.
        /// </summary>
        public static readonly string UpdateStatusForUncompletedDevices =
            $@"UPDATE ""ReservedTasksDevices""
SET ""status"" = @status
WHERE ""task_id"" = @taskId 
    AND ""status"" <> {(int)Utility.DomainModel.Gateway.TMMSHttpInterface.Enum.TaskStatusType.Completed}
    AND ""status"" <> {(int)Utility.DomainModel.Gateway.TMMSHttpInterface.Enum.TaskStatusType.Closed};";

        public static readonly string GetAllDevicesByTask =
@"SELECT ""task_id"", ""device_id"", ""status""
FROM ""ReservedTasksDevices""
WHERE ""task_id"" = @taskId;";
    }
}
