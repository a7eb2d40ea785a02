namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// AuditLog data access (registered by its module's activator).
    /// </summary>
    public interface IAuditLogDataAccess
    {
    }
}
