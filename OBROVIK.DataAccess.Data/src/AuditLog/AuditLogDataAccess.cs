/*
 * Writes one audit record per call into the "AuditLog" table, opening a controller for the single
 * insert and disposing it when the statement ends. The timestamp comes from the UTC clock at
 * insert time, not from the caller. A null user name is stored as an empty string, while the
 * description is passed as given.
 */
using OBROVIK.Utility.Ioc;
using System;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;

namespace OBROVIK.DataAccess.Data.AuditLog
{
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(IAuditLogDataAccess))]
    public class AuditLogDataAccess : BaseDataAccess, IAuditLogDataAccess
    {
        public void AddAuditLogEntry(int eventType, int outcome, string userName, string description)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.ExecuteNonQuery("INSERT INTO \"AuditLog\"(\"event_type\",\"outcome\",\"user_name\",\"description\",\"timestamp\")VALUES(@eventType,@outcome,@userName,@description,@timestamp)",
                    db.CreateParameter("eventType", eventType),
                    db.CreateParameter("outcome", outcome),
                    db.CreateParameter("userName", userName ?? string.Empty),
                    db.CreateParameter("description", description),
                    db.CreateParameter("timestamp", DateTime.UtcNow));
            }
        }
    }
}
