/*
 * Binds a user name to an IAuditLogManager so repeated Write calls need not pass the user; each
 * call goes straight to WriteEvent, and Dispose releases nothing, so a using block only scopes the
 * session.
 */
using System;
using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
using OBROVIK.Utility.AuditLogCore.Model;

namespace OBROVIK.Utility.AuditLogCore
{
    /// <summary>
    /// Events of one user, written as they come.
    /// </summary>
    public class AuditLogSession : IDisposable
    {
        private readonly IAuditLogManager manager;
        private readonly string user;

        public AuditLogSession(IAuditLogManager manager, string user)
        {
            this.manager = manager;
            this.user = user;
        }

        public void Write(AuditEventType eventType, AuditOutcome outcome, params string[] args)
        {
            manager.WriteEvent(user, eventType, outcome, args);
        }

        public void Dispose()
        {
        }
    }
}
