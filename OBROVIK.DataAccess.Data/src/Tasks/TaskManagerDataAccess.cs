/*
 * Writes tasks with their operations and reads them back with results. AddTask stores one task row
 * plus one operation row per target and operation pair. SetTaskStatus and SetOperationResult
 * record progress, and GetTaskDetails assembles the task with its operations grouped by target.
 * Persistent tasks keep their operations in Operations and all others in TempOperations; the
 * update and read methods cover both tables, so callers need not know which one holds a task.
 */
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.DataAccess.DbController.Extensions;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.DomainModel.TaskManager.Util;
using OBROVIK.Utility.Ioc;
using System;
using System.Data;
using System.Linq;

namespace OBROVIK.DataAccess.Data.Tasks
{
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(ITaskManagerDataAccess))]
    public class TaskManagerDataAccess : BaseDataAccess, ITaskManagerDataAccess
    {
        public int AddTask(ScheduleTaskRequest request, string jsonDefinition)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // The task row and its operation rows are written in one transaction, so nothing
                // is committed if any insert fails before Commit.
                db.BeginTransaction();
                // RETURNING hands back the generated task_id, which every operation insert needs.
                // A null TaskName is stored as an empty string, and Persistent is stored as 1 or
                // 0.
                int taskId = Convert.ToInt32(db.ExecuteScalar("INSERT INTO \"Tasks\" (\"task_name\",\"task_type\",\"create_time\",\"created_by\",\"taskJsonDefinition\",\"isPersistent\",\"task_description\") VALUES (@name,@type,@now,@createdBy,@json,@persistent,@description) RETURNING \"task_id\"",
                    db.CreateParameter("name", request.TaskName ?? string.Empty), db.CreateParameter("type", (int)request.TaskType), db.CreateParameter("now", DateTime.UtcNow),
                    db.CreateParameter("createdBy", request.CreatedBy), db.CreateParameter("json", jsonDefinition), db.CreateParameter("persistent", request.Persistent ? 1 : 0),
                    db.CreateParameter("description", request.Description)));
                // Inserts one row per target and operation pair; for example, 2 targets with 3
                // operations insert 6 rows. Empty Targets or Operations leave the task with no
                // operation rows. The table name comes only from the two literals.
                foreach (OperationTarget target in request.Targets)
                {
                    foreach (Operation operation in request.Operations)
                    {
                        db.ExecuteNonQuery("INSERT INTO \"" + (request.Persistent ? "Operations" : "TempOperations") + "\" (\"task_id\",\"target\",\"target_type\",\"operation_type\") VALUES (@taskId,@target,@targetType,@type)",
                            db.CreateParameter("taskId", taskId), db.CreateParameter("target", target.Target), db.CreateParameter("targetType", (int)target.TargetType), db.CreateParameter("type", (int)operation.Type));
                    }
                }
                db.Commit();
                return taskId;
            }
        }

        public void SetTaskStatus(int taskId, Status status)
        {
            // InProgress stamps start_time and every other status stamps finish_time, using the
            // current UTC time. Setting InProgress a second time moves start_time forward.
            string time = status == Status.InProgress ? "\"start_time\"" : "\"finish_time\"";
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.ExecuteNonQuery("UPDATE \"Tasks\" SET \"status_id\"=@status, " + time + "=@now WHERE \"task_id\"=@taskId",
                    db.CreateParameter("status", (int)status), db.CreateParameter("now", DateTime.UtcNow), db.CreateParameter("taskId", taskId));
            }
        }

        public void SetOperationResult(int taskId, OperationTarget target, OperationType operationType, OperationStatus status, OperationStatusInfo statusInfo, string jsonResult)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // AddTask places a task's operations in one of the two tables, so the update runs
                // against both and simply matches nothing in the other. Rows match on task,
                // target, target type and operation type, and every row with that combination
                // receives the same result.
                foreach (string table in new[] { "Operations", "TempOperations" })
                {
                    db.ExecuteNonQuery("UPDATE \"" + table + "\" SET \"operation_status_id\"=@status, \"operation_status_info\"=@info, \"jsonResult\"=@json WHERE \"task_id\"=@taskId AND \"target\"=@target AND \"target_type\"=@targetType AND \"operation_type\"=@type",
                        db.CreateParameter("status", (int)status), db.CreateParameter("info", (int)statusInfo), db.CreateParameter("json", jsonResult), db.CreateParameter("taskId", taskId),
                        db.CreateParameter("target", target.Target), db.CreateParameter("targetType", (int)target.TargetType), db.CreateParameter("type", (int)operationType));
                }
            }
        }

        public TaskDetailsResult GetTaskDetails(int taskId, out Status? status)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // This local exists because an out parameter can't be assigned inside the lambda.
                // It stays null when the task is missing or its status_id is NULL, and it is
                // copied into status before the early return.
                Status? taskStatus = null;
                TaskDetails task = db.Select("SELECT \"task_id\",\"task_name\",\"status_id\",\"start_time\",\"finish_time\",\"taskJsonDefinition\" FROM \"Tasks\" WHERE \"task_id\"=@taskId",
                    new IDbDataParameter[] { db.CreateParameter("taskId", taskId) }, reader =>
                    {
                        if (!reader.Read())
                            return null;
                        taskStatus = reader.GetEnumNullable<Status>("status_id");
                        DateTime? start = reader.GetDateTimeNullable("start_time");
                        DateTime? finish = reader.GetDateTimeNullable("finish_time");
                        return new TaskDetails
                        {
                            TaskId = reader.GetInt32(0),
                            TaskName = reader.GetStringNullable("task_name"),
                            JsonDefinitions = reader.GetStringNullable("taskJsonDefinition"),
                            StartTime = start.HasValue ? DateTimeUtil.DateTimeToMilliSec(start.Value) : (long?)null,
                            FinishTime = finish.HasValue ? DateTimeUtil.DateTimeToMilliSec(finish.Value) : (long?)null
                        };
                    });
                status = taskStatus;
                // Operations are read only when the task row exists.
                if (task == null)
                    return null;

                // Rows from both tables are merged and ordered by operation_id. Here
                // operation_status_info is read as a required enum, not a nullable one.
                var operations = db.SelectMultiple("SELECT \"target\",\"target_type\",\"operation_type\",\"operation_status_id\",\"operation_status_info\",\"jsonResult\" FROM (SELECT * FROM \"Operations\" WHERE \"task_id\"=@taskId UNION ALL SELECT * FROM \"TempOperations\" WHERE \"task_id\"=@taskId) ORDER BY \"operation_id\"",
                    new IDbDataParameter[] { db.CreateParameter("taskId", taskId) }, reader => new
                    {
                        Target = new OperationTarget { Target = reader.GetStringNullable("target"), TargetType = reader.GetEnum<TargetType>("target_type") },
                        Details = new OperationResultDetails
                        {
                            OperationType = reader.GetEnum<OperationType>("operation_type"),
                            Status = reader.GetEnum<OperationStatus>("operation_status_id"),
                            StatusInfo = reader.GetEnum<OperationStatusInfo>("operation_status_info"),
                            ResultJson = reader.GetStringNullable("jsonResult")
                        }
                    });
                var result = new TaskDetailsResult { TaskDetails = task };
                // Groups by target text together with target type, so the same text used as an
                // address and as a device id forms two targets. GroupBy keeps the order in which
                // keys first appear, so targets follow the lowest operation_id of each.
                foreach (var target in operations.GroupBy(x => (x.Target.Target, x.Target.TargetType)))
                {
                    task.Targets.Add(target.First().Target);
                    result.DeviceOperations.Add(new TargetOperationsResult { Target = target.First().Target, OperationDetails = target.Select(x => x.Details).ToList() });
                }
                return result;
            }
        }
    }
}
