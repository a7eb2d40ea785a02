using OBROVIK.Utility.DomainModel.AuditLog;

namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// Nightly clean-up of the data that is no longer needed.
    /// </summary>
    public interface IDataCleanerDataAccess
    {
        void ClearQuartzJobs();

        void DeleteNotifications(LogStoragePeriod period);

        void DeleteReports(LogStoragePeriod period);

        void DeleteFinishedOperations(LogStoragePeriod period);

        void DeleteTempTables();
    }
}
