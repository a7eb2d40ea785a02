/*
 * Counts polls per device. Each public method adds one to a different counter column of the
 * device's row in the Device table, and all three go through the shared private Increment.
 */
using OBROVIK.Utility.Ioc;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;

namespace OBROVIK.DataAccess.Data.Polling
{
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(IPollingDataAccess))]
    public class PollingDataAccess : BaseDataAccess, IPollingDataAccess
    {
        public void IncrementPollingCounters(string deviceId)
        {
            Increment("gw_counter_polling_count", deviceId);
        }

        public void IncrementPollingConsumables(string deviceId)
        {
            Increment("gw_consumable_polling_count", deviceId);
        }

        public void IncrementPollingAlerts(string deviceId)
        {
            Increment("gw_alert_polling_count", deviceId);
        }

        /// <summary>
        /// The column name is spliced into the SQL text because identifiers can't be bound as
        /// parameters, and only the three fixed names above reach it. The addition happens inside
        /// the database, so no value is read and written back here. A NULL counter stays NULL after
        /// +1. An unknown deviceId matches no row, and the affected-row count is ignored.
        /// </summary>
        private void Increment(string column, string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.ExecuteNonQuery("UPDATE \"Device\" SET \"" + column + "\"=\"" + column + "\"+1 WHERE \"device_id\"=@deviceId",
                    db.CreateParameter("deviceId", deviceId));
            }
        }
    }
}
