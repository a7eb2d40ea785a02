/*
 * Turns each audit event into one row through IAuditLogDataAccess: the arguments are joined with
 * commas into a description capped at 4096 characters, and the event type and outcome are stored
 * as their integer values. Sessions created here write back through this same manager.
 */
using System;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
using OBROVIK.Utility.AuditLogCore.Model;
using OBROVIK.Utility.Ioc;

namespace OBROVIK.Utility.AuditLogCore.Factory
{
    /// <summary>
    /// Writes audit events to the "AuditLog" table; a failed write is logged, never thrown to the caller.
    /// </summary>
    [ImplementationOf(typeof(IAuditLogManager))]
    public class AuditLogManager : IAuditLogManager
    {
        private readonly IAuditLogDataAccess dataAccess;
        private readonly ILogger<AuditLogManager> logger;

        public AuditLogManager(IAuditLogDataAccess dataAccess, ILogger<AuditLogManager> logger)
        {
            this.dataAccess = dataAccess;
            this.logger = logger;
        }

        public void WriteEvent(string user, AuditEventType eventType, AuditOutcome outcome, params string[] args)
        {
            // Null args give an empty description; ("a", "b") gives "a, b".
            string description = string.Join(", ", args ?? new string[0]);
            try
            {
                // The enums are stored as ints, so renumbering AuditEventType or AuditOutcome
                // changes what existing rows mean.
                dataAccess.AddAuditLogEntry((int)eventType, (int)outcome, user, description.Length > 4096 ? description.Substring(0, 4096) : description);
            }
            catch (Exception e)
            {
                // With a null logger the failure is dropped without a trace.
                logger?.LogError(e, $"Audit event {eventType} ({outcome}) of {user} could not be written");
            }
        }

        public AuditLogSession CreateAuditLogSession(string user)
        {
            return new AuditLogSession(this, user);
        }
    }
}
