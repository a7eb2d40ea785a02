/*
 * Reads this instance's identity from the SystemInformation table, can overwrite its instance id,
 * and reads proxy settings from GatewayExternalProxy. GetSystemInformation and GetProxySettings
 * each take only the first row their query returns. ReadProxy turns a proxy row into an http URI
 * plus credentials, decrypting the stored password.
 */
using OBROVIK.Utility.Ioc;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using System;
using System.Data;

namespace OBROVIK.DataAccess.Data.System
{
    /// <summary>
    /// Reads the system information row and the external proxy of this instance.
    /// </summary>
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(ISystemDataAccess))]
    public class SystemDataAccess : BaseDataAccess, ISystemDataAccess
    {
        public SystemInformation GetSystemInformation()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // FIRST 1 without ORDER BY takes whichever row the server returns first. When the
                // table is empty, the result is null.
                return db.Select("SELECT FIRST 1 \"instance_id\",\"ga_tracking_id\" FROM \"SystemInformation\"", reader => reader.Read()
                    ? new SystemInformation { InstanceId = reader["instance_id"] as string, GATrackingId = reader["ga_tracking_id"] as string }
                    : null);
            }
        }

        public void SetInstanceId(string instanceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // There is no WHERE clause, so every row of SystemInformation receives the new
                // instance id.
                db.ExecuteNonQuery("UPDATE \"SystemInformation\" SET \"instance_id\"=@instanceId", db.CreateParameter("instanceId", instanceId));
            }
        }

        /// <summary>
        /// Gets the proxy of the external connection, null when the connection is direct.
        /// </summary>
        public ExternalProxySettings GetProxySettings()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // proxy_connection_type 1 = connection through a proxy
                return db.Select("SELECT FIRST 1 \"host_name\",\"port\",\"user_name\",\"password\" FROM \"GatewayExternalProxy\" WHERE \"proxy_connection_type\"=1", reader => ReadProxy(reader));
            }
        }

        private static ExternalProxySettings ReadProxy(IDataReader reader)
        {
            // A missing row and a NULL host both mean no proxy, so the caller gets null rather
            // than a partly filled object.
            if (!reader.Read() || reader["host_name"] is DBNull)
            {
                return null;
            }

            var port = reader["port"] is DBNull ? -1 : Convert.ToInt32(reader["port"]);
            return new ExternalProxySettings
            {
                Uri = new UriBuilder("http", (string)reader["host_name"], port).Uri,
                username = reader["user_name"] as string,
                password = EncryptWithRijndaelAlgorithm.Instance.Decrypt(reader["password"] as string)
            };
        }
    }
}
