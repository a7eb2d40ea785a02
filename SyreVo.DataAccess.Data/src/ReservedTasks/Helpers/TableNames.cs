/*
 * Names of the three tables for reserved tasks, their packages and their devices.
 */
namespace SyreVo.DataAccess.Data.ReservedTasks.Helpers
{
    static class TableNames
    {
        public const string ReservedTasks = "ReservedTasks";

        public const string ReservedTasksFwPackages = "ReservedTasksFwPackages";

        public const string ReservedTasksDevices = "ReservedTasksDevices";
    }
}
