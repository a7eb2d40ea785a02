/*
 * Reads tasks and their per-target operation results. A task's operations may sit in Operations or
 * in TempOperations, so both download queries join each table with DeviceBaseInfo, combine the two
 * with UNION ALL, and hand the SQL to SelectOperations, which maps every row to a
 * DeviceInfoTaskResultDownload. GetTaskByTaskId maps a whole Tasks row through TaskFrom. Every
 * method opens its own controller, so calls share no connection or transaction.
 */
using OBROVIK.Utility.Ioc;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.DataAccess.DbController.Extensions;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.DomainModel.TaskManager.Util;
using System;
using System.Collections.Generic;
using System.Data;

namespace OBROVIK.DataAccess.Data.Tasks
{
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(ITaskDataAccess))]
    public class TaskDataAccess : BaseDataAccess, ITaskDataAccess
    {
        /// <summary>
        /// The download queries prefix each column with the alias o by putting "o." in front of the
        /// list and turning every comma into ",o.". For example,
        /// "operation_type","operation_status_id" becomes
        /// o."operation_type",o."operation_status_id". A comma inside a quoted name would break
        /// this.
        /// </summary>
        private const string OperationColumns = "\"operation_type\",\"operation_status_id\",\"operation_status_info\",\"jsonResult\"";

        public IEnumerable<int> GetActiveDiscoveryTaskIds()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Selects tasks that own at least one discovery operation in Operations
                // (TempOperations is not consulted) and whose status_id is NULL, 0 or InProgress.
                // Results are in ascending task_id order.
                return db.SelectMultiple("SELECT \"task_id\" FROM \"Tasks\" \"t\" WHERE EXISTS (SELECT 1 FROM \"Operations\" \"o\" WHERE \"o\".\"task_id\"=\"t\".\"task_id\" AND \"o\".\"operation_type\"=@operationType) AND (\"status_id\" IS NULL OR \"status_id\" IN (0, @inProgress)) ORDER BY \"task_id\"",
                    new IDbDataParameter[] { db.CreateParameter("operationType", (int)OperationType.Discovery), db.CreateParameter("inProgress", (int)Status.InProgress) },
                    reader => reader.GetInt32(0));
            }
        }

        /// <summary>
        /// Returns null both when the task doesn't exist and when its definition column is NULL.
        /// </summary>
        public string GetJsonDefinition(int taskId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.ExecuteScalar("SELECT \"taskJsonDefinition\" FROM \"Tasks\" WHERE \"task_id\"=@taskId",
                    db.CreateParameter("taskId", taskId)) as string;
            }
        }

        public TaskListResult GetTaskByTaskId(int taskId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // SELECT * lets TaskFrom read every column by name. A missing task yields null.
                return db.Select("SELECT * FROM \"Tasks\" WHERE \"task_id\"=@taskId",
                    new IDbDataParameter[] { db.CreateParameter("taskId", taskId) },
                    reader => reader.Read() ? TaskFrom(reader) : null);
            }
        }

        public IEnumerable<DeviceInfoTaskResultDownload> GetGatewayDiscoveryInfoForTaskDownload(int taskId)
        {
            // target_type 1: the target is an IP address or host name; a target where nothing was found has no device row.
            const string select = "SELECT COALESCE(d.\"ip_address\", o.\"target\") AS \"ip_address\", d.\"serial_number\", d.\"model_name\", d.\"host_name\", ";
            // With the LEFT JOIN, a target that has no device row still gives a row. COALESCE then
            // reports the target itself as the address, and the other device columns come back
            // NULL. A target matching several device rows gives one row for each.
            const string join = " LEFT JOIN \"DeviceBaseInfo\" d ON d.\"ip_address\"=o.\"target\" WHERE o.\"target_type\"=1 AND o.\"task_id\"=@taskId";
            return SelectOperations(taskId,
                select + "o." + OperationColumns.Replace(",", ",o.") + " FROM \"Operations\" o" + join
                + " UNION ALL " + select + "o." + OperationColumns.Replace(",", ",o.") + " FROM \"TempOperations\" o" + join);
        }

        public IEnumerable<DeviceInfoTaskResultDownload> GetDeviceInfoForTaskDownload(int taskId)
        {
            // target_type 0: the target is a device id.
            const string select = "SELECT d.\"ip_address\", d.\"serial_number\", d.\"model_name\", d.\"host_name\", ";
            // The inner JOIN on device_id drops operations whose device has no DeviceBaseInfo row.
            const string join = " JOIN \"DeviceBaseInfo\" d ON d.\"device_id\"=o.\"target\" WHERE o.\"target_type\"=0 AND o.\"task_id\"=@taskId";
            return SelectOperations(taskId,
                select + "o." + OperationColumns.Replace(",", ",o.") + " FROM \"Operations\" o" + join
                + " UNION ALL " + select + "o." + OperationColumns.Replace(",", ",o.") + " FROM \"TempOperations\" o" + join);
        }

        /// <summary>
        /// Runs either union query with one taskId parameter and maps each row by column name. A
        /// NULL operation_status_info becomes NoInfo. The query has no ORDER BY, so row order is
        /// not fixed.
        /// </summary>
        private List<DeviceInfoTaskResultDownload> SelectOperations(int taskId, string query)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.SelectMultiple(query, new IDbDataParameter[] { db.CreateParameter("taskId", taskId) }, reader => new DeviceInfoTaskResultDownload
                {
                    IPAddress = reader.GetStringNullable("ip_address"),
                    SerialNumber = reader.GetStringNullable("serial_number"),
                    ModelName = reader.GetStringNullable("model_name"),
                    HostName = reader.GetStringNullable("host_name"),
                    Status = reader.GetEnum<OperationStatus>("operation_status_id"),
                    OperationType = reader.GetEnum<OperationType>("operation_type"),
                    StatusInfo = reader.GetEnumNullable<OperationStatusInfo>("operation_status_info") ?? OperationStatusInfo.NoInfo,
                    jsonResult = reader.GetStringNullable("jsonResult")
                });
            }
        }

        /// <summary>
        /// Maps one Tasks row by column name. NULL flags read as false, a NULL retryCheck reads as
        /// 0, and NULL start, finish and scheduled times stay null through ToMilliSec. create_time
        /// is read as a plain DateTime, so the row is expected to have one.
        /// </summary>
        private static TaskListResult TaskFrom(IDataReader reader)
        {
            return new TaskListResult
            {
                TaskId = reader.GetInt32(reader.GetOrdinal("task_id")),
                TaskName = reader.GetStringNullable("task_name"),
                CreatedBy = reader.GetStringNullable("created_by"),
                JsonDefinitions = reader.GetStringNullable("taskJsonDefinition"),
                IsPersistent = reader.GetBooleanNullable("isPersistent") ?? false,
                IsEnabled = reader.GetBooleanNullable("isEnable") ?? false,
                TaskType = reader.GetEnum<TaskType>("task_type"),
                CreateTime = DateTimeUtil.DateTimeToMilliSec(reader.GetDateTime(reader.GetOrdinal("create_time"))),
                SendNotification = reader.GetBooleanNullable("send_notification") ?? false,
                TaskDescription = reader.GetStringNullable("task_description"),
                StartTime = ToMilliSec(reader.GetDateTimeNullable("start_time")),
                FinishTime = ToMilliSec(reader.GetDateTimeNullable("finish_time")),
                ScheduledTime = ToMilliSec(reader.GetDateTimeNullable("scheduled_time")),
                StatusId = reader.GetIntNullable("status_id"),
                RetryCheck = reader.GetIntNullable("retryCheck") ?? 0
            };
        }

        /// <summary>
        /// Leaves a NULL database time as null instead of converting it.
        /// </summary>
        private static long? ToMilliSec(DateTime? dateTime)
        {
            return dateTime.HasValue ? DateTimeUtil.DateTimeToMilliSec(dateTime.Value) : (long?)null;
        }
    }
}
