/*
 * Persists system level scheduled job entries in "SystemLevelQuartzJobEntry" as rows of job type,
 * job id and timestamp. Each method opens and disposes its own controller, and the job type is
 * always stored and compared as its integer value. Reads share the SelectColumns prefix and map
 * rows with ReadJob. The single-job read returns the entry of a type with the latest timestamp,
 * while the list read returns all entries of that type oldest first.
 */
using OBROVIK.Utility.Ioc;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Common.Model;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using System;
using System.Collections.Generic;
using System.Data;

namespace OBROVIK.DataAccess.Data.Common
{
    /// <summary>
    /// Stores the system level Quartz jobs in the "SystemLevelQuartzJobEntry" table.
    /// </summary>
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(ICommonDataAccess))]
    public class CommonDataAccess : BaseDataAccess, ICommonDataAccess
    {
        /// <summary>
        /// Ends with a space so a WHERE clause can be appended directly; GetSystemLevelQuartzJob
        /// rewrites its leading "SELECT " to limit the read to one row.
        /// </summary>
        private const string SelectColumns = "SELECT \"quartz_job_type\",\"quartz_job_id\",\"timestamp\" FROM \"SystemLevelQuartzJobEntry\" ";

        public SystemLevelQuartzJob GetSystemLevelQuartzJob(SystemLevelQuartzJobType quartzJobType)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // FIRST 1 with the descending order gives the newest entry of the type; when no
                // row matches, the callback returns null instead of calling ReadJob.
                return db.Select(SelectColumns.Replace("SELECT ", "SELECT FIRST 1 ") + "WHERE \"quartz_job_type\"=@quartzJobType ORDER BY \"timestamp\" DESC",
                    new IDbDataParameter[] { db.CreateParameter("quartzJobType", (int)quartzJobType) },
                    reader => reader.Read() ? ReadJob(reader) : null);
            }
        }

        public IEnumerable<SystemLevelQuartzJob> GetSystemLevelQuartzJobs(SystemLevelQuartzJobType quartzJobType)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.SelectMultiple(SelectColumns + "WHERE \"quartz_job_type\"=@quartzJobType ORDER BY \"timestamp\"",
                    new IDbDataParameter[] { db.CreateParameter("quartzJobType", (int)quartzJobType) },
                    ReadJob);
            }
        }

        public int GetSystemLevelQuartzJobCount(SystemLevelQuartzJobType quartzJobType)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // ExecuteScalar returns an object, hence the conversion; a type with no entries
                // gives 0.
                return Convert.ToInt32(db.ExecuteScalar("SELECT COUNT(*) FROM \"SystemLevelQuartzJobEntry\" WHERE \"quartz_job_type\"=@quartzJobType",
                    db.CreateParameter("quartzJobType", (int)quartzJobType)));
            }
        }

        public void AddSystemLevelQuartzJob(SystemLevelQuartzJob job)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // The timestamp is stored as the caller gives it, and nothing here checks for an
                // existing entry with the same id or type.
                db.ExecuteNonQuery("INSERT INTO \"SystemLevelQuartzJobEntry\"(\"quartz_job_type\",\"quartz_job_id\",\"timestamp\")VALUES(@quartzJobType,@quartzJobId,@timestamp)",
                    db.CreateParameter("quartzJobType", (int)job.QuartzJobType),
                    db.CreateParameter("quartzJobId", job.QuartzJobID),
                    db.CreateParameter("timestamp", job.Timestamp));
            }
        }

        public void RemoveSystemLevelQuartzJob(SystemLevelQuartzJobType quartzJobType)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Removes every entry of the type, however many job ids it holds.
                db.ExecuteNonQuery("DELETE FROM \"SystemLevelQuartzJobEntry\" WHERE \"quartz_job_type\"=@quartzJobType",
                    db.CreateParameter("quartzJobType", (int)quartzJobType));
            }
        }

        public void RemoveSystemLevelQuartzJob(string quartzJobId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.ExecuteNonQuery("DELETE FROM \"SystemLevelQuartzJobEntry\" WHERE \"quartz_job_id\"=@quartzJobId",
                    db.CreateParameter("quartzJobId", quartzJobId));
            }
        }

        public void UpdateSystemLevelQuartzJobTimestamp(DateTime timestamp, SystemLevelQuartzJobType quartzJobType)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Sets the timestamp on every entry of the given type, not on a single job.
                db.ExecuteNonQuery("UPDATE \"SystemLevelQuartzJobEntry\" SET \"timestamp\"=@timestamp WHERE \"quartz_job_type\"=@quartzJobType",
                    db.CreateParameter("timestamp", timestamp),
                    db.CreateParameter("quartzJobType", (int)quartzJobType));
            }
        }

        /// <summary>
        /// The integer type column is cast back to the enum; a stored 1 or 4 maps to a value that
        /// two enum names share.
        /// </summary>
        private static SystemLevelQuartzJob ReadJob(IDataReader reader)
        {
            return new SystemLevelQuartzJob
            {
                QuartzJobType = (SystemLevelQuartzJobType)Convert.ToInt32(reader["quartz_job_type"]),
                QuartzJobID = reader["quartz_job_id"] as string,
                Timestamp = Convert.ToDateTime(reader["timestamp"])
            };
        }
    }
}
