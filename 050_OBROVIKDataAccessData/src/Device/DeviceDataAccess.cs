using OBROVIK.Utility.Ioc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.DataAccess.DbController.Extensions;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;

namespace OBROVIK.DataAccess.Data.Device
{
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(IDeviceDataAccess))]
    public class DeviceDataAccess : BaseDataAccess, IDeviceDataAccess
    {
        private const string SelectConnectionParams = "SELECT \"dcp\".*, \"dbi\".\"ip_address\", \"dbi\".\"model_name\", \"dbi\".\"base_model_name\", \"dbi\".\"serial_number\", " +
            "\"d\".\"brand_name\", \"d\".\"mac_address\", \"d\".\"is_local_device_agent\" FROM \"DeviceConnectionParams\" \"dcp\" " +
            "JOIN \"DeviceBaseInfo\" \"dbi\" ON \"dbi\".\"device_id\"=\"dcp\".\"device_id\" " +
            "LEFT JOIN \"Device\" \"d\" ON \"d\".\"device_id\"=\"dcp\".\"device_id\" WHERE \"dcp\".\"device_id\"=@deviceId";

        private const string UpdateConnectionParams = "UPDATE \"DeviceConnectionParams\" SET \"tcp_port\"=@tcpPort, \"snmp_timeout\"=@snmpTimeout, " +
            "\"snmp_retries\"=@snmpRetries, \"is_use_ssl\"=@isUseSsl, \"authentication_type\"=@authenticationType, \"login_user_name\"=@loginUserName, " +
            "\"password\"=@password, \"use_snmpv1_v2\"=@useSnmpV1V2, \"use_snmpv3\"=@useSnmpV3, \"read_community\"=@readCommunity, " +
            "\"write_community\"=@writeCommunity, \"snmpv3_user_name\"=@snmpV3UserName, \"snmpv3_password\"=@snmpV3Password, " +
            "\"snmpv3_context_name\"=@snmpV3ContextName, \"snmpv3_authentication\"=@snmpV3Authentication, " +
            "\"snmpv3_authentication_method\"=@snmpV3AuthenticationMethod, \"snmpv3_encryption\"=@snmpV3Encryption, " +
            "\"snmpv3_encryption_type\"=@snmpV3EncryptionType WHERE \"device_id\"=@deviceId";

        private const string SelectLatestToners = "SELECT FIRST 1 \"t\".*, \"d\".\"toner_container_name_black\", \"d\".\"toner_container_name_cyan\", " +
            "\"d\".\"toner_container_name_magenta\", \"d\".\"toner_container_name_yellow\", \"d\".\"toner_container_name_waste\", \"c\".\"color_mono\" " +
            "FROM \"DeviceToners\" \"t\" LEFT JOIN \"Device\" \"d\" ON \"d\".\"device_id\"=\"t\".\"device_id\" " +
            "LEFT JOIN \"DeviceCapability\" \"c\" ON \"c\".\"device_id\"=\"t\".\"device_id\" WHERE \"t\".\"device_id\"=@deviceId ORDER BY \"t\".\"id\" DESC";

        public DeviceAdaptorParams GetDeviceAdaptorParams(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.SelectMultiple(SelectConnectionParams, new[] { db.CreateParameter("deviceId", deviceId) }, ReadAdaptorParams).FirstOrDefault();
            }
        }

        public DeviceConnectionParams GetDeviceConnectionParams(string deviceId)
        {
            return GetDeviceAdaptorParams(deviceId);
        }

        public void UpdateDeviceConnectionParameters(IEnumerable<string> deviceIds, DeviceConnectionParams p)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.BeginTransaction();
                foreach (string deviceId in deviceIds)
                {
                    db.ExecuteNonQuery(UpdateConnectionParams,
                        db.CreateParameter("tcpPort", p.TcpPort),
                        db.CreateParameter("snmpTimeout", p.SnmpTimeout),
                        db.CreateParameter("snmpRetries", p.SnmpRetries),
                        db.CreateParameter("isUseSsl", p.IsUseSSL ? 1 : 0),
                        db.CreateParameter("authenticationType", (int)p.AuthenticationType),
                        db.CreateParameter("loginUserName", p.LoginUserName),
                        db.CreateParameter("password", p.LoginPassword),
                        db.CreateParameter("useSnmpV1V2", p.IsUseSnmpv1v2 ? 1 : 0),
                        db.CreateParameter("useSnmpV3", p.IsUseSnmpv3 ? 1 : 0),
                        db.CreateParameter("readCommunity", p.ReadCommunity),
                        db.CreateParameter("writeCommunity", p.WriteCommunity),
                        db.CreateParameter("snmpV3UserName", p.SnmpV3UserName),
                        db.CreateParameter("snmpV3Password", p.SnmpV3Password),
                        db.CreateParameter("snmpV3ContextName", p.SnmpV3ContextName),
                        db.CreateParameter("snmpV3Authentication", p.SnmpV3Authentycation ? 1 : 0),
                        db.CreateParameter("snmpV3AuthenticationMethod", (int)p.SnmpV3AuthentycationMethod),
                        db.CreateParameter("snmpV3Encryption", p.SnmpV3IsEncryption ? 1 : 0),
                        db.CreateParameter("snmpV3EncryptionType", (int)p.SnmpV3EncryptionType),
                        db.CreateParameter("deviceId", deviceId));
                }
                db.Commit();
            }
        }

        public IDictionary<string, DeviceStatus> GetDeviceStatuses(IEnumerable<string> deviceIds)
        {
            var result = new Dictionary<string, DeviceStatus>();
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                foreach (string deviceId in deviceIds)
                {
                    object status = db.ExecuteScalar("SELECT \"status\" FROM \"Device\" WHERE \"device_id\"=@deviceId", db.CreateParameter("deviceId", deviceId));
                    if (status != null)
                    {
                        result[deviceId] = (DeviceStatus)Convert.ToInt32(status);
                    }
                }
            }
            return result;
        }

        public void UpdateDeviceStatus(string deviceId, DeviceStatus status)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.ExecuteNonQuery("UPDATE \"Device\" SET \"status\"=@status WHERE \"device_id\"=@deviceId",
                    db.CreateParameter("status", (int)status), db.CreateParameter("deviceId", deviceId));
            }
        }

        public bool IsJalrovikDevice(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                object brand = db.ExecuteScalar("SELECT \"brand_name\" FROM \"Device\" WHERE \"device_id\"=@deviceId", db.CreateParameter("deviceId", deviceId));
                return string.Equals(brand as string, "JALROVIK", StringComparison.OrdinalIgnoreCase);
            }
        }

        public TonersGateway GetLatestTonersGateway(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.Select(SelectLatestToners, new[] { db.CreateParameter("deviceId", deviceId) }, DeviceConverter.GetTonersGateway);
            }
        }

        public IEnumerable<string> GetRegisteredUsbDeviceIds(string host)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.SelectMultiple("SELECT \"d\".\"device_id\" FROM \"Device\" \"d\" JOIN \"DeviceBaseInfo\" \"dbi\" ON \"dbi\".\"device_id\"=\"d\".\"device_id\" " +
                    "WHERE \"d\".\"is_local_device_agent\"=1 AND \"d\".\"registered_to_dordalix\"=1 AND (\"dbi\".\"ip_address\"=@host OR \"dbi\".\"host_name\"=@host)",
                    new[] { db.CreateParameter("host", host) }, r => r.GetStringNullable("device_id"));
            }
        }

        /// <summary>
        /// Ids of the devices whose IP address or host name is one of the addresses (registered ones only when asked).
        /// </summary>
        public IEnumerable<string> GetDeviceIds(List<string> addresses, bool registeredOnly)
        {
            if (addresses == null || addresses.Count == 0)
                return new List<string>();

            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = addresses.Select((address, i) => db.CreateParameter("address" + i, address)).ToArray();
                string list = string.Join(",", addresses.Select((address, i) => "@address" + i));
                return db.SelectMultiple("SELECT \"dbi\".\"device_id\" FROM \"DeviceBaseInfo\" \"dbi\" JOIN \"Device\" \"d\" ON \"d\".\"device_id\"=\"dbi\".\"device_id\" " +
                    "WHERE (\"dbi\".\"ip_address\" IN (" + list + ") OR \"dbi\".\"host_name\" IN (" + list + "))" + (registeredOnly ? " AND \"d\".\"registered_to_dordalix\"=1" : ""),
                    parameters, r => r.GetStringNullable("device_id")).ToList();
            }
        }

        /// <summary>
        /// The latest counters of the device ("DeviceCounter"); null when none were stored.
        /// </summary>
        public DeviceCountersGateway GetDeviceCountersGateway(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.Select("SELECT FIRST 1 * FROM \"DeviceCounter\" WHERE \"device_id\"=@deviceId ORDER BY \"id\" DESC",
                    new[] { db.CreateParameter("deviceId", deviceId) },
                    r => r.Read() ? DeviceConverter.GetOneCounterGatewayFrom<DeviceCountersGateway>(r) : null);
            }
        }

        public IEnumerable<DeviceBaseInfoLight> GetDeviceBaseInfoLight(IEnumerable<string> deviceIds)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return deviceIds.SelectMany(deviceId => db.SelectMultiple("SELECT \"dbi\".*, \"d\".\"is_local_device_agent\" FROM \"DeviceBaseInfo\" \"dbi\" " +
                    "LEFT JOIN \"Device\" \"d\" ON \"d\".\"device_id\"=\"dbi\".\"device_id\" WHERE \"dbi\".\"device_id\"=@deviceId",
                    new[] { db.CreateParameter("deviceId", deviceId) }, r => new DeviceBaseInfoLight
                    {
                        DeviceId = r.GetStringNullable("device_id"),
                        IpAddress = r.GetStringNullable("ip_address"),
                        ModelName = r.GetStringNullable("model_name"),
                        BaseModelName = r.GetStringNullable("base_model_name"),
                        SerialNumber = r.GetStringNullable("serial_number"),
                        Description = r.GetStringNullable("description"),
                        IsLocalDeviceAgent = r.GetIntNullable("is_local_device_agent") == 1
                    })).ToList();
            }
        }

        public DateTime? GetLastCountersValueAddedOfCurrentDevice(string deviceId)
        {
            return SelectTime("SELECT MAX(\"value_updated\") FROM \"DeviceCounter\" WHERE \"device_id\"=@deviceId", deviceId);
        }

        /// <summary>Time of the last successful counters post (a failed post is retried with the same values).</summary>
        public DateTime? GetLastCountersPostingTimeOfCurrentDevice(string deviceId)
        {
            return SelectTime("SELECT \"post_counter_result_time\" FROM \"DeviceBaseInfo\" WHERE \"device_id\"=@deviceId AND \"post_counter_result\"=1", deviceId);
        }

        public DateTime? GetLastConsumablesValueAddedOfCurrentDevice(string deviceId)
        {
            return SelectTime("SELECT MAX(\"value_updated\") FROM \"DeviceToners\" WHERE \"device_id\"=@deviceId", deviceId);
        }

        public DateTime? GetLastConsumablesPostingTimeOfCurrentDevice(string deviceId)
        {
            return SelectTime("SELECT \"post_consumable_result_time\" FROM \"DeviceBaseInfo\" WHERE \"device_id\"=@deviceId AND \"post_consumable_result\"=1", deviceId);
        }

        private DateTime? SelectTime(string sql, string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                object value = db.ExecuteScalar(sql, db.CreateParameter("deviceId", deviceId));
                return value == null || value is DBNull ? (DateTime?)null : Convert.ToDateTime(value);
            }
        }

        private static DeviceAdaptorParams ReadAdaptorParams(IDataReader r)
        {
            return new DeviceAdaptorParams
            {
                TcpPort = r.GetIntNullable("tcp_port") ?? 0,
                SnmpTimeout = r.GetIntNullable("snmp_timeout") ?? 0,
                SnmpRetries = r.GetIntNullable("snmp_retries") ?? 0,
                IsUseSSL = r.GetIntNullable("is_use_ssl") == 1,
                AuthenticationType = (AuthenticateModeValues)(r.GetIntNullable("authentication_type") ?? 0),
                LoginUserName = r.GetStringNullable("login_user_name"),
                LoginPassword = r.GetStringNullable("password"),
                CommandCenterPassword = r.GetStringNullable("command_center_password"),
                IsUseSnmpv1v2 = r.GetIntNullable("use_snmpv1_v2") == 1,
                IsUseSnmpv3 = r.GetIntNullable("use_snmpv3") == 1,
                ReadCommunity = r.GetStringNullable("read_community"),
                WriteCommunity = r.GetStringNullable("write_community"),
                SnmpV3UserName = r.GetStringNullable("snmpv3_user_name"),
                SnmpV3Password = r.GetStringNullable("snmpv3_password"),
                SnmpV3ContextName = r.GetStringNullable("snmpv3_context_name"),
                SnmpV3Authentycation = r.GetIntNullable("snmpv3_authentication") == 1,
                SnmpV3AuthentycationMethod = (AuthProtocol)(r.GetIntNullable("snmpv3_authentication_method") ?? 0),
                SnmpV3IsEncryption = r.GetIntNullable("snmpv3_encryption") == 1,
                SnmpV3EncryptionType = (PrivProtocol)(r.GetIntNullable("snmpv3_encryption_type") ?? 0),
                IpAddress = r.GetStringNullable("ip_address"),
                ModelName = r.GetStringNullable("model_name"),
                BaseModelName = r.GetStringNullable("base_model_name"),
                SerialNumber = r.GetStringNullable("serial_number"),
                BrandName = r.GetStringNullable("brand_name"),
                MacAddress = r.GetStringNullable("mac_address"),
                IsLocalDeviceAgent = r.GetIntNullable("is_local_device_agent") == 1
            };
        }
    }
}
