/*
 * Stores values of any type under string keys. SetValue serializes the value to JSON and upserts
 * it by key, and GetValue<T> reads that JSON back and deserializes it as T. A value round-trips
 * only when the T used to read it fits the JSON that was written.
 */
using OBROVIK.Utility.Ioc;
using Newtonsoft.Json;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;

namespace OBROVIK.DataAccess.Data.System
{
    /// <summary>
    /// Key/value store of system configuration values, kept as JSON in the "SystemConfiguration" table.
    /// </summary>
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(ISystemConfigurationDataAccess))]
    public class SystemConfigurationDataAccess : BaseDataAccess, ISystemConfigurationDataAccess
    {
        public T GetValue<T>(string key)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // The cast with 'as string' turns a missing row, or any non-string result, into
                // null. GetValue then returns default(T), for example 0 for int or null for a
                // class, so a missing key looks the same as a stored default.
                var value = db.ExecuteScalar("SELECT \"value\" FROM \"SystemConfiguration\" WHERE \"key\"=@key", db.CreateParameter("key", key)) as string;
                return value == null ? default(T) : JsonConvert.DeserializeObject<T>(value);
            }
        }

        public void SetValue(string key, object value)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Firebird's UPDATE OR INSERT ... MATCHING updates the row with this key if one
                // exists and inserts otherwise, so repeated calls keep one row per key. A null
                // value is written as the JSON text null.
                db.ExecuteNonQuery("UPDATE OR INSERT INTO \"SystemConfiguration\"(\"key\",\"value\")VALUES(@key,@value)MATCHING(\"key\")",
                    db.CreateParameter("key", key),
                    db.CreateParameter("value", JsonConvert.SerializeObject(value)));
            }
        }
    }
}
