/*
 * Database column names for the reserved task tables, in snake case. ParamNames declares a query
 * parameter under each of the same eight member names.
 */
namespace SyreVo.DataAccess.Data.ReservedTasks.Helpers
{
    static class ColumnNames
    {
        public const string TaskId = "task_id";

        public const string Value = "value";

        public const string JobInfo = "job_info";

        public const string TaskType = "task_type";

        public const string PackageId = "package_id";

        public const string FileId = "file_id";

        public const string DeviceId = "device_id";

        public const string Status = "status";
    }
}
