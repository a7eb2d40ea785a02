/*
 * How long audit logs are kept, and which export and notification options are switched on.
 */
namespace OBROVIK.Utility.DomainModel.AuditLog
{
    public class AuditLogSettings
    {
        public LogStoragePeriod StoragePeriod { get; set; }

        public bool ExportLogBeforeCleanUp { get; set; }

        public bool AuditErrorNotification { get; set; }

        public bool ReportNotification { get; set; }
    }
}
