using OBROVIK.Utility.AuditLogCore.Model;

namespace OBROVIK.Utility.AuditLogCore.Factory.Abstract
{
    public interface IAuditLogManager
    {
        /// <summary>
        /// Writes one event of the user to the audit log; the arguments are its details.
        /// </summary>
        void WriteEvent(string user, AuditEventType eventType, AuditOutcome outcome, params string[] args);

        /// <summary>
        /// A session writing several events of one user.
        /// </summary>
        AuditLogSession CreateAuditLogSession(string user);
    }
}
