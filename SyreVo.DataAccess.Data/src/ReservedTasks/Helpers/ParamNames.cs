/*
 * Query parameter names in camel case, one for each member of ColumnNames, so a column and its
 * parameter share a member name.
 */
namespace SyreVo.DataAccess.Data.ReservedTasks.Helpers
{
    static class ParamNames
    {
        public const string TaskId = "taskId";

        public const string Value = "value";

        public const string JobInfo = "jobInfo";

        public const string TaskType = "taskType";

        public const string PackageId = "packageId";

        public const string FileId = "fileId";

        public const string DeviceId = "deviceId";

        public const string Status = "status";
    }
}
