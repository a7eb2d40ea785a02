using OBROVIK.Utility.Ioc;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.Utility.DomainModel.AuditLog;
using System;

namespace OBROVIK.DataAccess.Data.DataCleaner
{
    /// <summary>
    /// Deletes the data that is older than the storage period or no longer needed.
    /// </summary>
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(IDataCleanerDataAccess))]
    public class DataCleanerDataAccess : BaseDataAccess, IDataCleanerDataAccess
    {
        /// <summary>
        /// Deletes the jobs of the Quartz store that no trigger fires any more.
        /// </summary>
        public void ClearQuartzJobs()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.ExecuteNonQuery("DELETE FROM QRTZ_JOB_DETAILS j WHERE NOT EXISTS (SELECT 1 FROM QRTZ_TRIGGERS t "
                    + "WHERE t.SCHED_NAME = j.SCHED_NAME AND t.JOB_NAME = j.JOB_NAME AND t.JOB_GROUP = j.JOB_GROUP)");
            }
        }

        public void DeleteNotifications(LogStoragePeriod period)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.ExecuteNonQuery("DELETE FROM \"Notification\" WHERE \"created_time\" < @border", db.CreateParameter("border", GetBorder(period)));
            }
        }

        /// <summary>
        /// This product keeps no reports: nothing to delete.
        /// </summary>
        public void DeleteReports(LogStoragePeriod period)
        {
        }

        /// <summary>
        /// Deletes the operations of the finished, not persistent tasks that finished before the storage period.
        /// </summary>
        public void DeleteFinishedOperations(LogStoragePeriod period)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.ExecuteNonQuery("DELETE FROM \"Operations\" WHERE \"task_id\" IN (SELECT \"task_id\" FROM \"Tasks\" "
                    + "WHERE \"isPersistent\" = 0 AND \"status_id\" IN (2,3,5,7) AND \"finish_time\" < @border)",
                    db.CreateParameter("border", GetBorder(period)));
            }
        }

        /// <summary>
        /// Keeps only the latest temporary operation of each target and operation type.
        /// </summary>
        public void DeleteTempTables()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.ExecuteNonQuery("DELETE FROM \"TempOperations\" \"t\" WHERE EXISTS (SELECT 1 FROM \"TempOperations\" \"o\" "
                    + "WHERE \"o\".\"target\" = \"t\".\"target\" AND \"o\".\"operation_type\" = \"t\".\"operation_type\" AND \"o\".\"operation_id\" > \"t\".\"operation_id\")");
            }
        }

        private static DateTime GetBorder(LogStoragePeriod period)
        {
            switch (period)
            {
                case LogStoragePeriod.LastDay:
                    return DateTime.UtcNow.AddDays(-1);
                case LogStoragePeriod.OneWeek:
                    return DateTime.UtcNow.AddDays(-7);
                default:
                    return DateTime.UtcNow.AddMonths(-1);
            }
        }
    }
}
