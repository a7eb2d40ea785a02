/*
 * Converts open IDataReader result sets from gateway, task and audit queries into domain objects,
 * counts, id lists and, in one case, a CSV file on disk. Most list readers pass a per-row mapper
 * to ModelsFrom, which calls Read until the reader is exhausted and collects one model per row.
 * Single-object readers take the first element of that list, so any extra rows are still read and
 * dropped. Count and JSON readers loop over all rows and keep the last row's value. OneTaskFrom
 * and LastCounterConsumableTask map the row the reader already sits on without calling Read, while
 * the other entry points advance the reader themselves; the only shared state is a static
 * decryptor used for proxy passwords.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.TaskManager.Util;
using OBROVIK.Utility.DomainModel.TaskManager;
using System.Data;
using Enum = OBROVIK.Utility.DomainModel.TaskManager.Enum;
using Newtonsoft.Json;
using OBROVIK.DataAccess.DbController.Extensions;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using System.IO;
using System.Reflection;

namespace SyreVo.DataAccess.Data.Gateway.Converter
{
    /// <summary>
    /// Holds only static members, so its methods are called on the type and no instance is ever
    /// needed.
    /// </summary>
    public class GatewayConverter
    {
        /// <summary>
        /// Shared by all calls; ConnectionInfo passes the stored proxy password through it so the
        /// returned model carries the decrypted text.
        /// </summary>
        private static IEncryption encryptor = EncryptWithRijndaelAlgorithm.Instance;

        /// <summary>
        /// Calls Read until it returns false and applies convertOneRow to the current row each
        /// time, so a mapper must never call Read itself. An empty result set yields an empty list,
        /// not null, and an exception from the mapper propagates and discards the partly built
        /// list.
        /// </summary>
        private static List<T> ModelsFrom<T>(IDataReader dataReader, Func<IDataReader, T> convertOneRow)
        {
            var Result = new List<T>();

            while (dataReader.Read())
            {
                T model = convertOneRow(dataReader);
                Result.Add(model);
            }
            return Result;
        }

        /// <summary>
        /// Returns the first column of the last row read, or -1 when there is no row, so callers
        /// can tell an empty result from a real count of 0. Convert.ToInt32 accepts long or decimal
        /// COUNT results; a DBNull in that column makes Convert throw.
        /// </summary>
        internal static int DeviceCount(IDataReader dataReader)
        {
            int count = -1;
            while (dataReader.Read())
            {
                count = Convert.ToInt32(dataReader.GetValue(0));
            }
            return count;
        }
        internal static Utility.DomainModel.Gateway.GatewaySettingsInfo GetGatewaySettingsInfo(IDataReader dataReader)
        {
            // Maps every row but returns only the first, or null when the query returned no rows.
            return ModelsFrom(dataReader, GatewaySettings).FirstOrDefault();
        }

        internal static ConnectionModel GetConnectionInfo(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, ConnectionInfo).FirstOrDefault();
        }
        internal static List<DeviceCounterConsumableJob> GetDeviceCounterConsumableJob(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, DeviceCounterConsumableJobData);
        }

        /// <summary>
        /// Keeps the first column of the last row as text, or an empty string when there is no row;
        /// Convert.ToString also turns DBNull into an empty string.
        /// </summary>
        internal static string AgentPropertyJson(IDataReader dataReader)
        {
            string jsonString = string.Empty;
            while (dataReader.Read())
            {
                jsonString = Convert.ToString(dataReader.GetValue(0));
            }
            return jsonString;
        }
        /// <summary>
        /// Every column here is read without an IsDBNull check, so each must be non-null or the
        /// typed getter throws. The single device_registration_mode integer is cast into two
        /// different enum types, so DeviceRegistraionMode and RegistrationMode hold the same
        /// number. Both times are stored as milliseconds through DateTimeUtil.DateTimeToMilliSec.
        /// </summary>
        private static Utility.DomainModel.Gateway.GatewaySettingsInfo GatewaySettings(IDataReader dataReader)
        {
            return new Utility.DomainModel.Gateway.GatewaySettingsInfo
            {
                AgentId = dataReader.GetString(dataReader.GetOrdinal("gateway_agent_id")),
                DeviceRestURL = dataReader.GetString(dataReader.GetOrdinal("device_rest_url")),
                UserName = dataReader.GetString(dataReader.GetOrdinal("user_name")),
                Password = dataReader.GetString(dataReader.GetOrdinal("password")),
                Description = dataReader.GetString(dataReader.GetOrdinal("description")),
                AccessCode = dataReader.GetString(dataReader.GetOrdinal("access_code")),
                ConnectionMode = (Utility.DomainModel.Gateway.Enum.ConnectionMode)dataReader.GetInt32(dataReader.GetOrdinal("connection_mode")),
                DeviceRegistraionMode = (Utility.DomainModel.Gateway.Enum.DeviceRegistrationMode)dataReader.GetInt32(dataReader.GetOrdinal("device_registration_mode")),
                AccessToken = dataReader.GetString(dataReader.GetOrdinal("access_token")),
                RefreshToken = dataReader.GetString(dataReader.GetOrdinal("refresh_token")),
                RegistrationMode = (Utility.DomainModel.GWSetup.Enum.RegistrationMode)dataReader.GetInt32(dataReader.GetOrdinal("device_registration_mode")),
                AutoDeviceRegistrationEnabled = dataReader.GetBoolean(dataReader.GetOrdinal("auto_device_registration")),
                RegistrationTime = DateTimeUtil.DateTimeToMilliSec(dataReader.GetDateTime(dataReader.GetOrdinal("registration_time"))),
                RestartTime = DateTimeUtil.DateTimeToMilliSec(dataReader.GetDateTime(dataReader.GetOrdinal("restart_time"))),
                GroupName = dataReader.GetString(dataReader.GetOrdinal("group_name"))
            };
        }
        /// <summary>
        /// Creates the ProxyInformation up front so the proxy fields can be assigned even when
        /// every proxy column is null; a model from this mapper therefore never has a null Proxy.
        /// </summary>
        private static ConnectionModel ConnectionInfo(IDataReader dataReader)
        {
            ConnectionModel connectionModel = new ConnectionModel
            {
                Proxy = new ProxyInformation(),
                Type = (Utility.DomainModel.GWSetup.Enum.DORDALIXConnectionType)dataReader.GetInt32(dataReader.GetOrdinal("proxy_connection_type"))
            };

            // Each proxy column is null-checked first, so absent proxy settings come back as null
            // properties instead of throwing.
            connectionModel.Proxy.Host = dataReader.IsDBNull(dataReader.GetOrdinal("host_name")) ? null : dataReader.GetString(dataReader.GetOrdinal("host_name"));
            connectionModel.Proxy.Port = dataReader.IsDBNull(dataReader.GetOrdinal("port")) ? null : (int?)dataReader.GetInt32(dataReader.GetOrdinal("port"));
            connectionModel.Proxy.UserName = dataReader.IsDBNull(dataReader.GetOrdinal("user_name")) ? null : dataReader.GetString(dataReader.GetOrdinal("user_name"));
            // A null password skips decryption and stays null; otherwise the stored text is
            // decrypted before it reaches the model.
            connectionModel.Proxy.Password = dataReader.IsDBNull(dataReader.GetOrdinal("password")) ? null : encryptor.Decrypt(dataReader.GetString(dataReader.GetOrdinal("password")));
            // Unlike the proxy columns, single_point_communication is read with no null check.
            connectionModel.SinglePointCommunication = dataReader.GetBoolean(dataReader.GetOrdinal("single_point_communication"));

            return connectionModel;
        }

        internal static List<GWAuditLogs> AuditLogsForDownload(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, AuditLogsDownloadSpecific);
        }

        internal static List<DeviceRegistrationTasks> DeviceRegistrationTaskList(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, DeviceRegistrationSpecific);
        }

        internal static List<FailedPostOperationTasks> GetFailedTasks(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, FailedPostOperationTasksSpecific);
        }

        internal static List<int> TaskIds(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, OneTaskId);
        }
        /// <summary>
        /// task_id is read without a null check, so each row must have one.
        /// </summary>
        private static int OneTaskId(IDataReader dataReader)
        {
            return dataReader.GetInt32(dataReader.GetOrdinal("task_id"));
        }

        internal static List<string> DeletedDeviceIds(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, OneDeletedDeviceFrom);
        }
        /// <summary>
        /// Builds a device_id to registration type lookup; Dictionary.Add throws ArgumentException
        /// when the same device_id appears on two rows, so the query must return each device once.
        /// </summary>
        internal static Dictionary<string, RegistrationType> DeviceRegistrationTypes(IDataReader dataReader)
        {
            var Result = new Dictionary<string, RegistrationType>();

            while (dataReader.Read())
            {
                string deviceId = dataReader.GetString(dataReader.GetOrdinal("device_id"));
                RegistrationType registrationType = dataReader.GetEnum<RegistrationType>("registration_type");
                Result.Add(deviceId, registrationType);
            }
            return Result;
        }

        /// <summary>
        /// task_id, task_name and status_id are read directly; finish_time is read only when
        /// present, so an unfinished task keeps the model's default FinishTime.
        /// </summary>
        private static DeviceRegistrationTasks DeviceRegistrationSpecific(IDataReader dataReader)
        {
            var deviceRegistrationTask = new DeviceRegistrationTasks();
            deviceRegistrationTask.taskId = dataReader.GetInt32(dataReader.GetOrdinal("task_id"));
            deviceRegistrationTask.taskName = dataReader.GetString(dataReader.GetOrdinal("task_name"));
            deviceRegistrationTask.TaskStatus = (Enum.Status)dataReader.GetInt32(dataReader.GetOrdinal("status_id"));
            if (!dataReader.IsDBNull(dataReader.GetOrdinal("finish_time")))
            {
                deviceRegistrationTask.FinishTime = DateTimeUtil.DateTimeToMilliSec(dataReader.GetDateTime(dataReader.GetOrdinal("finish_time")));
            }

            return deviceRegistrationTask;
        }

        /// <summary>
        /// Both task_id and taskJsonDefinition must be non-null, since neither is checked.
        /// </summary>
        private static FailedPostOperationTasks FailedPostOperationTasksSpecific(IDataReader dataReader)
        {
            var failedPostOperationTask = new FailedPostOperationTasks();
            failedPostOperationTask.taskId = dataReader.GetInt32(dataReader.GetOrdinal("task_id"));
            failedPostOperationTask.jsonDefinition = dataReader.GetString(dataReader.GetOrdinal("taskJsonDefinition"));

            return failedPostOperationTask;
        }

        /// <summary>
        /// A null description leaves the field unset, while event_type, outcome, timestamp and
        /// user_name are read without checks.
        /// </summary>
        private static GWAuditLogs AuditLogsDownloadSpecific(IDataReader dataReader)
        {
            var gatewayAuditLog = new GWAuditLogs();
            if (!dataReader.IsDBNull(dataReader.GetOrdinal("description")))
            {
                gatewayAuditLog.description = dataReader.GetString(dataReader.GetOrdinal("description"));
            }
            gatewayAuditLog.eventType = (EventType)dataReader.GetInt32(dataReader.GetOrdinal("event_type"));
            gatewayAuditLog.outcome = (Outcome)dataReader.GetInt32(dataReader.GetOrdinal("outcome"));
            // The timestamp stays a DateTime here, unlike the task mappers, which convert times to
            // milliseconds.
            gatewayAuditLog.timeStamp = dataReader.GetDateTime(dataReader.GetOrdinal("timestamp"));
            gatewayAuditLog.userName = dataReader.GetString(dataReader.GetOrdinal("user_name"));

            // Rows written under the user name internal_call are relabelled for the download: a
            // row with user_name internal_call comes back with userName System.
            if (gatewayAuditLog.userName == "internal_call")
            {
                gatewayAuditLog.userName = "System";
            }

            return gatewayAuditLog;
        }

        internal static List<DateTime> RegistrationTime(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, RegistrationTimeSpecific);
        }

        /// <summary>
        /// A null registration_time maps to new DateTime(0), which equals DateTime.MinValue, not to
        /// null. The list keeps one entry per row, and callers can spot missing times by comparing
        /// with DateTime.MinValue.
        /// </summary>
        private static DateTime RegistrationTimeSpecific(IDataReader dataReader)
        {
            var dateTimeNullable= dataReader.GetDateTimeNullable("registration_time");
            if(!dateTimeNullable.HasValue)
            {
                return new DateTime(0);
            }
            return dateTimeNullable.Value;
        }
        private static DeviceCounterConsumableJob DeviceCounterConsumableJobData(IDataReader dataReader)
        {
            var deviceCounterConsumableJob = new DeviceCounterConsumableJob();
            deviceCounterConsumableJob.JobId = dataReader.GetString(dataReader.GetOrdinal("job_id"));
            // deviceIds holds a comma-separated list that is split into one string per device:
            // "a,b,c" gives three ids, and an empty string gives a list with one empty entry. No
            // trimming is done, so "a, b" yields " b" with its leading space.
            deviceCounterConsumableJob.DeviceIds = dataReader.GetString(dataReader.GetOrdinal("deviceIds")).Split(',').ToList();
            deviceCounterConsumableJob.PostingTime = dataReader.GetDateTime(dataReader.GetOrdinal("posting_time"));
            return deviceCounterConsumableJob;
        }

        /// <summary>
        /// A null device_id becomes an empty string, so the list still holds one entry per row.
        /// </summary>
        private static string OneDeletedDeviceFrom(IDataReader dataReader)
        {
            if (dataReader.IsDBNull(dataReader.GetOrdinal("device_id")))
            {
                return string.Empty;
            }
            return dataReader.GetString(dataReader.GetOrdinal("device_id"));
        }

        /// <summary>
        /// Returns the first mapped task, or null when the query found no task.
        /// </summary>
        internal static TaskListResult TaskFrom(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, OneTaskFrom).FirstOrDefault();
        }
        /// <summary>
        /// Can be passed to ModelsFrom or called on a row the caller has already moved to. Required
        /// columns are read directly; created_by, task_description, the three times and status_id
        /// are null-checked. retryCheck and the target block are read only when the query selects
        /// them, so queries with different column sets can share this mapper.
        /// </summary>
        internal static TaskListResult OneTaskFrom(IDataReader dataReader)
        {
            var Task = new TaskListResult();

            Task.TaskId = dataReader.GetInt32(dataReader.GetOrdinal("task_id"));
            Task.TaskName = dataReader.GetString(dataReader.GetOrdinal("task_name"));
            if (!dataReader.IsDBNull(dataReader.GetOrdinal("created_by")))
            {
                Task.CreatedBy = dataReader.GetString(dataReader.GetOrdinal("created_by"));
            }
            Task.JsonDefinitions = dataReader.GetString(dataReader.GetOrdinal("taskJsonDefinition"));

            Task.IsPersistent = dataReader.GetBoolean(dataReader.GetOrdinal("isPersistent"));
            Task.IsEnabled = dataReader.GetBoolean(dataReader.GetOrdinal("isEnable"));
            // task_type is cast from its integer without a range check, and create_time must be
            // non-null before it is converted to milliseconds.
            Task.TaskType = (Enum.TaskType)(dataReader.GetInt32(dataReader.GetOrdinal("task_type")));
            Task.CreateTime = DateTimeUtil.DateTimeToMilliSec(dataReader.GetDateTime(dataReader.GetOrdinal("create_time")));
            Task.SendNotification = dataReader.GetBoolean(dataReader.GetOrdinal("send_notification"));
            if (!dataReader.IsDBNull(dataReader.GetOrdinal("task_description")))
            {
                Task.TaskDescription = dataReader.GetString(dataReader.GetOrdinal("task_description"));
            }
            // All four null flags are taken before any value is read; each nullable time is then
            // stored as milliseconds or left null.
            bool isStartTimeNull = dataReader.IsDBNull(dataReader.GetOrdinal("start_time"));
            bool isFinishTimeNull = dataReader.IsDBNull(dataReader.GetOrdinal("finish_time"));
            bool isScheduledTimeNull = dataReader.IsDBNull(dataReader.GetOrdinal("scheduled_time"));
            bool isStatusnull = dataReader.IsDBNull(dataReader.GetOrdinal("status_id"));

            if (isStartTimeNull)
                Task.StartTime = null;
            else
                Task.StartTime = DateTimeUtil.DateTimeToMilliSec(dataReader.GetDateTime(dataReader.GetOrdinal("start_time")));

            if (isFinishTimeNull)
                Task.FinishTime = null;
            else
                Task.FinishTime = DateTimeUtil.DateTimeToMilliSec(dataReader.GetDateTime(dataReader.GetOrdinal("finish_time")));

            if (isScheduledTimeNull)
                Task.ScheduledTime = null;
            else
                Task.ScheduledTime = DateTimeUtil.DateTimeToMilliSec(dataReader.GetDateTime(dataReader.GetOrdinal("scheduled_time")));

            if (isStatusnull)
                Task.StatusId = null;
            else
                Task.StatusId = dataReader.GetInt32(dataReader.GetOrdinal("status_id"));

            // ColumnExists scans every column name on every row, so only queries that select
            // retryCheck fill RetryCheck; for others it keeps its default.
            if (ColumnExists(dataReader, "retryCheck"))
            {
                Task.RetryCheck = dataReader.GetInt32(dataReader.GetOrdinal("retryCheck"));
            }

            // When serial_number is in the result, target_type, model_name and ip_address are read
            // as well. target_type must be non-null, a null from GetStringNullable for model_name
            // becomes an empty string, and ip_address and serial_number may stay null.
            if (ColumnExists(dataReader, "serial_number"))
            {

                Task.TargetTypeInfo = new TargetTypeInfo
                {
                    TargetDisplayType = (Enum.TargetDisplayType)dataReader.GetInt32(dataReader.GetOrdinal("target_type")),
                    TargetInfo = (dataReader.GetStringNullable("model_name") ?? ""),
                    DeviceIp = dataReader.GetStringNullable("ip_address"),
                    SerialNumber = dataReader.GetStringNullable("serial_number")
                };
            }
            return Task;
        }
        internal static List<DeviceInfoTaskResultDownload> DeviceInfoForTaskDownload(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, DeviceInfoTaskDownloadSpecific);
        }

        /// <summary>
        /// ip_address, serial_number, operation_status_id and operation_type are read unchecked;
        /// model_name, host_name, operation_status_info and jsonResult are optional and keep their
        /// defaults when null.
        /// </summary>
        private static DeviceInfoTaskResultDownload DeviceInfoTaskDownloadSpecific(IDataReader dataReader)
        {
            var infoForDownload = new DeviceInfoTaskResultDownload();
            infoForDownload.IPAddress = dataReader.GetString(dataReader.GetOrdinal("ip_address"));
            infoForDownload.SerialNumber = dataReader.GetString(dataReader.GetOrdinal("serial_number"));
            if (!dataReader.IsDBNull(dataReader.GetOrdinal("model_name")))
                infoForDownload.ModelName = dataReader.GetString(dataReader.GetOrdinal("model_name"));
            if (!dataReader.IsDBNull(dataReader.GetOrdinal("host_name")))
                infoForDownload.HostName = dataReader.GetString(dataReader.GetOrdinal("host_name"));
            infoForDownload.Status = (OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatus)dataReader.GetInt32(dataReader.GetOrdinal("operation_status_id"));
            infoForDownload.OperationType = (OBROVIK.Utility.DomainModel.Service.OperationType)dataReader.GetInt32(dataReader.GetOrdinal("operation_type"));
            if (!dataReader.IsDBNull(dataReader.GetOrdinal("operation_status_info")))
            {
                infoForDownload.StatusInfo = (Enum.OperationStatusInfo)dataReader.GetInt32(dataReader.GetOrdinal("operation_status_info"));
            }
            if (!dataReader.IsDBNull(dataReader.GetOrdinal("jsonResult")))
            {
                infoForDownload.jsonResult = dataReader.GetString(dataReader.GetOrdinal("jsonResult"));
            }
            return infoForDownload;
        }
        /// <summary>
        /// Compares names with ==, which is ordinal and case-sensitive, so "RetryCheck" would not
        /// match "retryCheck"; a reader with no columns gives false.
        /// </summary>
        private static bool ColumnExists(IDataReader reader, string columnName)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (reader.GetName(i) == columnName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same rule as DeviceCount: the last row's first column, or -1 when no row is returned.
        /// </summary>
        internal static int ProcessingTaskCount(IDataReader dataReader)
        {
            int count = -1;
            while (dataReader.Read())
            {
                count = Convert.ToInt32(dataReader.GetValue(0));
            }
            return count;
        }

        /// <summary>
        /// Same last-row rule, with -1 for an empty result.
        /// </summary>
        internal static int AtleastOneSuccessOperationCount(IDataReader dataReader)

        {
            int count = -1;
            while (dataReader.Read())
            {
                count = Convert.ToInt32(dataReader.GetValue(0));
            }
            return count;
        }
        /// <summary>
        /// Same last-row rule, with -1 for an empty result.
        /// </summary>
        internal static int HealthCheckCount(IDataReader dataReader)

        {
            int count = -1;
            while (dataReader.Read())
            {
                count = Convert.ToInt32(dataReader.GetValue(0));
            }
            return count;
        }

        internal static List<string> DeviceIds(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, OneDeviceId);
        }
        /// <summary>
        /// device_id is read with no null check, unlike OneDeletedDeviceFrom, which turns null into
        /// an empty string.
        /// </summary>
        private static string OneDeviceId(IDataReader dataReader)
        {
            return dataReader.GetString(dataReader.GetOrdinal("device_id"));
        }

        internal static FailedPostOperationTasks GetLastCounterConsumableTasks(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, LastCounterConsumableTask).FirstOrDefault();
        }
        /// <summary>
        /// Maps the current row but gives null unless status_id is TaskFinished or TaskFailed.
        /// Through GetLastCounterConsumableTasks the caller therefore gets null both for an empty
        /// result and for a first row with any other status.
        /// </summary>
        internal static FailedPostOperationTasks LastCounterConsumableTask(IDataReader dataReader)
        {
            var taskDetails = new FailedPostOperationTasks();
            taskDetails.taskId = dataReader.GetInt32(dataReader.GetOrdinal("task_id"));
            taskDetails.jsonDefinition = dataReader.GetString(dataReader.GetOrdinal("taskJsonDefinition"));
            int statusId = dataReader.GetInt32(dataReader.GetOrdinal("status_id"));

            // only finished and failed tasks are returned
            if (statusId == (int)Enum.Status.TaskFinished || statusId == (int)Enum.Status.TaskFailed)
            {
                return taskDetails;
            }

            return null;
        }

        /// <summary>
        /// Keeps column 0 as the count and column 1 as the status from the last row only. Returns 0
        /// when that status is 1, when its finish_time is null, or when there are no rows, since
        /// both values then stay at their start. Examples: a last row of (3, 2, some finish time)
        /// returns 3; (3, 1, some time) returns 0; (3, 2, null) returns 0.
        /// </summary>
        internal static int SkippedTask(IDataReader dataReader)
        {
            int taskCount = 0;
            int statusValue = 0;
            DateTime? finishTime = null;

            while (dataReader.Read())
            {
                taskCount = Convert.ToInt32(dataReader.GetValue(0));
                statusValue = Convert.ToInt32(dataReader.GetValue(1));
                // finish_time is reset to null on rows where it is missing, so a time from an
                // earlier row cannot carry over to the last row.
                if (!dataReader.IsDBNull(dataReader.GetOrdinal("finish_time")))
                {
                    finishTime = dataReader.GetDateTime(dataReader.GetOrdinal("finish_time"));
                }
                else
                    finishTime = null;
            }
            if (statusValue == 1)
            {
                return 0;
            }
            if (finishTime.HasValue == false)
            {
                return 0;
            }

            return taskCount;
        }

        internal static List<string> TableNames(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, OneTable);
        }

        private static string OneTable(IDataReader dataReader)
        {
            // Each row contributes the value of its RDB$RELATION_NAME column exactly as the reader
            // returns it.
            return dataReader.GetString(dataReader.GetOrdinal("RDB$RELATION_NAME"));
        }

        /// <summary>
        /// Writes the whole result set, headers first, to tempFile.csv and replaces any earlier
        /// file. It returns true once writing finishes; a failure surfaces as an exception, never
        /// as false.
        /// </summary>
        internal static bool SaveToFile(IDataReader dataReader)
        {
            
            // GetFullPath resolves the ..\ to the parent of the assembly's folder with a trailing
            // separator: an assembly in C:\app\bin gives C:\app\, then
            // C:\app\database\dblog\tempFile.csv. The dblog folder must already exist, or the
            // StreamWriter constructor throws.
            var path = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"..\"));
            path = path + "database\\dblog\\";
            path = path + "tempFile.csv";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            // Created before the try, so the finally block only ever closes a writer that was
            // opened.
            StreamWriter writer = new StreamWriter(path);

            // Each header and each value is wrapped in double quotes, with commas between fields;
            // the empty terminator makes WriteLine emit just a line break.
            String delimiter = "\"";
            String separator = ",";
            String terminator = string.Empty; ;
            try
            {
                //headers    
                for (int i = 0; i < dataReader.FieldCount; i++)
                {
                    if (i > 0)
                        writer.Write(separator);
                    // Column names come from the schema, so the header row is written before the
                    // first Read and still appears when there are no data rows.
                    writer.Write(delimiter + dataReader.GetName(i) + delimiter);
                }
                writer.WriteLine(terminator);

                while (dataReader.Read())
                {
                    for (int i = 0; i < dataReader.FieldCount; i++)
                    {
                        if (i > 0)
                            writer.Write(separator);

                       var valueret= dataReader.GetValue(i);
                        string retStr = "";
                       // Byte arrays are decoded to text with Encoding.Default; any other value
                       // uses ToString, so DBNull becomes an empty string and dates and numbers
                       // follow the current culture.
                       if (valueret.GetType().Name == "Byte[]")
                        {
                            retStr = System.Text.Encoding.Default.GetString((byte[])valueret);
                        }
                       else
                        {
                            retStr = valueret.ToString();
                        }
                        // Double quotes inside a value become single quotes, so a value cannot
                        // close its enclosing quotes early: say "hi" is written as "say 'hi'".
                        writer.Write(delimiter + retStr.Replace('"', '\'') + delimiter);
                    }

                    writer.WriteLine(terminator);
                }
                writer.Flush();
            }
            finally
            {
                writer.Close();
            }
            return true;
        }
        internal static List<string> OperationTargets(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, OneOperationTargetFrom);
        }

        /// <summary>
        /// A null target becomes an empty string, so the list still holds one entry per row.
        /// </summary>
        private static string OneOperationTargetFrom(IDataReader dataReader)
        {
            if (dataReader.IsDBNull(dataReader.GetOrdinal("target")))
            {
                return string.Empty;
            }
            return dataReader.GetString(dataReader.GetOrdinal("target"));
        }

        /// <summary>
        /// Reads only the first row, and each port is null when its column is null. With no row,
        /// OperationsPort and WebPort are set to null, and the third port property is not assigned,
        /// so it keeps its default.
        /// </summary>
        public static GatewayPorts GWPorts(IDataReader dataReader)
        {
            if (dataReader.Read())
            {
                int? operationsPort = (dataReader.IsDBNull(dataReader.GetOrdinal("operations_port"))) ? null : (int?)dataReader.GetInt32(dataReader.GetOrdinal("operations_port"));
                int? webPort = (dataReader.IsDBNull(dataReader.GetOrdinal("web_port"))) ? null : (int?)dataReader.GetInt32(dataReader.GetOrdinal("web_port"));
                int? dordalixConnectionPort = (dataReader.IsDBNull(dataReader.GetOrdinal("dordalix_connection_port"))) ? null : (int?)dataReader.GetInt32(dataReader.GetOrdinal("dordalix_connection_port"));
                return new GatewayPorts
                {
                    OperationsPort = operationsPort,
                    WebPort = webPort,
                    DordalixConnectionPort = dordalixConnectionPort
                };
            }

            else
                return new GatewayPorts
                {
                    OperationsPort = null,
                    WebPort = null
                };
        }

    }
}
