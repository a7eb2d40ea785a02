/*
 * Maps a reserved task's request operation type onto the stored task-type category.
 */
using System;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.ReservedTasks;

namespace SyreVo.DataAccess.Data.ReservedTasks.Helpers
{
    public static class Helper
    {
        /// <summary>
        /// Covers five operation types. Any other value gives null, which SaveOrUpdateReservedTask
        /// treats as unsupported and skips without writing.
        /// </summary>
        public static ReservedTaskType? GetTaskType(this ReservedTask task)
        {
            switch (task.Request.OperationType)
            {
                case Utility.DomainModel.Gateway.TMMSHttpInterface.Enum.ReservedOperationType.Configure:
                    return ReservedTaskType.Configurations;

                case Utility.DomainModel.Gateway.TMMSHttpInterface.Enum.ReservedOperationType.Update:
                    return ReservedTaskType.FwUpdate;

                case Utility.DomainModel.Gateway.TMMSHttpInterface.Enum.ReservedOperationType.Synchronize:
                    return ReservedTaskType.Sync;

                case Utility.DomainModel.Gateway.TMMSHttpInterface.Enum.ReservedOperationType.CloneConfiguration:
                    return ReservedTaskType.Clone;

                case Utility.DomainModel.Gateway.TMMSHttpInterface.Enum.ReservedOperationType.ImportCsv:
                    return ReservedTaskType.Import;

                default:
                    return null;
            }
        }
    }
}
