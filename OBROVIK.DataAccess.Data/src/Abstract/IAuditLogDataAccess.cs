namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// The audit log, table "AuditLog".
    /// </summary>
    public interface IAuditLogDataAccess
    {
        void AddAuditLogEntry(int eventType, int outcome, string userName, string description);
    }
}
