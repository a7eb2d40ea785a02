/*
 * Stores and reads a device's alerts in "DeviceAlerts". Both current-alert reads run the same
 * query and fill the common fields through ReadAlert; the counter variant also reads the three
 * counter columns each row copied from "DeviceCounter" when it was inserted. MergeAlerts applies a
 * merge result in one transaction, inserting new alerts first and then completing ended ones
 * matched by their identifying fields. The two posting methods let a caller decide whether to post
 * again by comparing alert times with the last successful post time kept in "DeviceBaseInfo".
 */
using OBROVIK.Utility.Ioc;
using System;
using System.Collections.Generic;
using System.Data;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.DataAccess.DbController.Extensions;
using OBROVIK.Utility.DomainModel.Device.Alerts;
using OBROVIK.Utility.DomainModel.Device.Alerts.Enum;

namespace OBROVIK.DataAccess.Data.Device
{
    /// <summary>
    /// Alerts of a device in "DeviceAlerts": current ones (is_completed = 0) and completed ones (is_completed = 1).
    /// A new alert keeps the device's latest counters of the moment it was stored.
    /// </summary>
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(IDeviceAlertDataAccess))]
    public class DeviceAlertDataAccess : BaseDataAccess, IDeviceAlertDataAccess
    {
        /// <summary>
        /// Current alerts in insertion order by id; SELECT * is needed because the counter variant
        /// reads columns that ReadAlert does not.
        /// </summary>
        private const string SelectCurrentAlerts = "SELECT * FROM \"DeviceAlerts\" WHERE \"device_id\"=@deviceId AND \"is_completed\"=0 ORDER BY \"id\"";

        /// <summary>
        /// Selects from a one-row system table left-joined to the device's newest "DeviceCounter"
        /// row (highest id), so the alert is still inserted, with null counters, when the device
        /// has no counter row yet.
        /// </summary>
        private const string InsertAlert = "INSERT INTO \"DeviceAlerts\" (\"device_id\", \"is_completed\", \"severity_level\", \"alert_group\", \"group_index\", " +
            "\"location\", \"training_level\", \"code\", \"code_decoded\", \"description\", \"receive_time\", \"total_total\", \"life_count_total\", \"color_life_count_total\") " +
            "SELECT @deviceId, 0, @severityLevel, @alertGroup, @groupIndex, @location, @trainingLevel, @code, @codeDecoded, @description, @receiveTime, " +
            "\"c\".\"total_total\", \"c\".\"life_count_total\", \"c\".\"color_life_count_total\" FROM RDB$DATABASE " +
            "LEFT JOIN (SELECT FIRST 1 \"total_total\", \"life_count_total\", \"color_life_count_total\" FROM \"DeviceCounter\" " +
            "WHERE \"device_id\"=@deviceId ORDER BY \"id\" DESC) \"c\" ON 1=1";

        /// <summary>
        /// Completes every still-current alert of the device that matches on code, decoded code,
        /// group, group index and location. IS NOT DISTINCT FROM lets a null group index match a
        /// null parameter, which a plain = would not.
        /// </summary>
        private const string CompleteAlert = "UPDATE \"DeviceAlerts\" SET \"is_completed\"=1, \"completed_time\"=@completedTime " +
            "WHERE \"device_id\"=@deviceId AND \"is_completed\"=0 AND \"code_decoded\"=@codeDecoded AND \"code\"=@code AND \"alert_group\"=@alertGroup " +
            "AND \"group_index\" IS NOT DISTINCT FROM @groupIndex AND \"location\"=@location";

        public IEnumerable<CurrentDeviceAlert> GetFullCurrentDeviceAlerts(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.SelectMultiple(SelectCurrentAlerts, new[] { db.CreateParameter("deviceId", deviceId) }, r => ReadAlert(r, new CurrentDeviceAlert()));
            }
        }

        public IEnumerable<CurrentDeviceAlertWithCounters> GetCurrentDeviceAlertsWithCounters(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.SelectMultiple(SelectCurrentAlerts, new[] { db.CreateParameter("deviceId", deviceId) }, r =>
                {
                    // Counters are null when the alert was stored before any counter row existed
                    // for the device.
                    var alert = ReadAlert(r, new CurrentDeviceAlertWithCounters());
                    alert.TotalTotal = ReadLong(r, "total_total");
                    alert.LifeCountTotal = ReadLong(r, "life_count_total");
                    alert.ColorLifeCountTotal = ReadLong(r, "color_life_count_total");
                    return alert;
                });
            }
        }

        /// <summary>Stores the new current alerts and marks the alerts that ended as completed, in one transaction.</summary>
        public void MergeAlerts(string deviceId, AlertsMergeResult mergeResult)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // The inserts and completions below become visible together at Commit.
                db.BeginTransaction();
                // A null list is treated as empty, so either half of the merge result may be
                // missing.
                foreach (CurrentDeviceAlert alert in mergeResult.NewCurrentAlerts ?? new List<CurrentDeviceAlert>())
                {
                    // A ReceiveTime left at its default is replaced by the local time of the
                    // insert.
                    db.ExecuteNonQuery(InsertAlert,
                        db.CreateParameter("deviceId", deviceId),
                        db.CreateParameter("severityLevel", (int)alert.SeverityLevel),
                        db.CreateParameter("alertGroup", (int)alert.Group),
                        db.CreateParameter("groupIndex", alert.GroupIndex),
                        db.CreateParameter("location", alert.Location),
                        db.CreateParameter("trainingLevel", (int)alert.TrainingLevel),
                        db.CreateParameter("code", (int)alert.Code),
                        db.CreateParameter("codeDecoded", (int)alert.CodeDecoded),
                        db.CreateParameter("description", alert.Description),
                        db.CreateParameter("receiveTime", alert.ReceiveTime == default(DateTime) ? DateTime.Now : alert.ReceiveTime));
                }

                // Runs after the inserts, so an alert listed in both collections is inserted and
                // then completed in the same transaction.
                foreach (CurrentDeviceAlert alert in mergeResult.FromCurrentToCompletedAlerts ?? new List<CurrentDeviceAlert>())
                {
                    db.ExecuteNonQuery(CompleteAlert,
                        db.CreateParameter("completedTime", DateTime.Now),
                        db.CreateParameter("deviceId", deviceId),
                        db.CreateParameter("codeDecoded", (int)alert.CodeDecoded),
                        db.CreateParameter("code", (int)alert.Code),
                        db.CreateParameter("alertGroup", (int)alert.Group),
                        db.CreateParameter("groupIndex", alert.GroupIndex),
                        db.CreateParameter("location", alert.Location));
                }
                db.Commit();
            }
        }

        /// <summary>Time of the last successful alerts post (a failed post is retried).</summary>
        public DateTime? GetLastAlertPostingTimeOfCurrentDevice(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // A row is found only when the last post succeeded (post_alerts_result = 1);
                // otherwise the scalar comes back null.
                object value = db.ExecuteScalar("SELECT \"post_alerts_result_time\" FROM \"DeviceBaseInfo\" WHERE \"device_id\"=@deviceId AND \"post_alerts_result\"=1",
                    db.CreateParameter("deviceId", deviceId));
                // Null results both when no matching row exists and when the time column itself is
                // null.
                return value == null || value is DBNull ? (DateTime?)null : Convert.ToDateTime(value);
            }
        }

        /// <summary>True when an alert of the device was raised or ended after the last post.</summary>
        public bool IsPostAlertsNeeded(string deviceId, DateTime lastPostingTime)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Counts alerts raised or completed strictly after the given time; a current alert
                // has a null completed_time, which never compares greater.
                object count = db.ExecuteScalar("SELECT COUNT(*) FROM \"DeviceAlerts\" WHERE \"device_id\"=@deviceId " +
                    "AND (\"receive_time\">@lastPostingTime OR \"completed_time\">@lastPostingTime)",
                    db.CreateParameter("deviceId", deviceId), db.CreateParameter("lastPostingTime", lastPostingTime));
                return Convert.ToInt32(count) > 0;
            }
        }

        /// <summary>
        /// Generic so both alert types share one reader; a null location becomes 0 and a null
        /// receive time becomes DateTime.MinValue.
        /// </summary>
        private static T ReadAlert<T>(IDataReader r, T alert) where T : CurrentDeviceAlert
        {
            alert.SeverityLevel = r.GetEnum<AlertSeverityLevel>("severity_level");
            alert.Group = r.GetEnum<AlertGroup>("alert_group");
            alert.GroupIndex = r.GetIntNullable("group_index");
            alert.Location = r.GetIntNullable("location") ?? 0;
            alert.TrainingLevel = r.GetEnum<AlertTrainingLevel>("training_level");
            alert.Code = r.GetEnum<AlertCode>("code");
            alert.CodeDecoded = r.GetEnum<DecodedAlert>("code_decoded");
            alert.Description = r.GetStringNullable("description");
            alert.ReceiveTime = r.GetDateTimeNullable("receive_time") ?? DateTime.MinValue;
            return alert;
        }

        /// <summary>
        /// DBNull maps to null here, because Convert.ToInt64 would throw on it.
        /// </summary>
        private static long? ReadLong(IDataReader r, string column)
        {
            object value = r[column];
            return value == null || value is DBNull ? (long?)null : Convert.ToInt64(value);
        }
    }
}
