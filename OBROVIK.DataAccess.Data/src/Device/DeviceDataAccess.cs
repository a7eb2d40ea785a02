/*
 * Reads and writes per-device rows in "Device", "DeviceBaseInfo", "DeviceConnectionParams",
 * "DeviceToners", "DeviceCounter", "DeviceCapability" and two per-device list tables, marked as
 * the singleton implementation of IDeviceDataAccess. Each query runs on a controller that
 * DatabaseFactory creates from Settings and ConnectionString for that call and disposes when the
 * call ends, so no connection outlives a call. The SQL constants and static row readers are
 * shared: SelectConnectionParams with ReadAdaptorParams also serves the gateway part, and
 * SelectLatestToners feeds three readers. Where a table keeps history, the latest entry is the row
 * with the highest id.
 */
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
using OBROVIK.Utility.DomainModel.Device.OptionalsFunctions;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;
using OBROVIK.Utility.DomainModel.HyPASApplications;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;

namespace OBROVIK.DataAccess.Data.Device
{
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(IDeviceDataAccess))]
    public partial class DeviceDataAccess : BaseDataAccess, IDeviceDataAccess
    {
        /// <summary>
        /// The inner JOIN on "DeviceBaseInfo" hides a parameters row that has no base information,
        /// while the LEFT JOIN on "Device" returns brand, MAC and agent flag as null when that row
        /// is absent. GetAllDevicesConnectionParams cuts this text at " WHERE ", so nothing before
        /// the filter may contain that word.
        /// </summary>
        private const string SelectConnectionParams = "SELECT \"dcp\".*, \"dbi\".\"ip_address\", \"dbi\".\"model_name\", \"dbi\".\"base_model_name\", \"dbi\".\"serial_number\", " +
            "\"d\".\"brand_name\", \"d\".\"mac_address\", \"d\".\"is_local_device_agent\" FROM \"DeviceConnectionParams\" \"dcp\" " +
            "JOIN \"DeviceBaseInfo\" \"dbi\" ON \"dbi\".\"device_id\"=\"dcp\".\"device_id\" " +
            "LEFT JOIN \"Device\" \"d\" ON \"d\".\"device_id\"=\"dcp\".\"device_id\" WHERE \"dcp\".\"device_id\"=@deviceId";

        /// <summary>
        /// A plain UPDATE: it changes nothing for a device without a "DeviceConnectionParams" row,
        /// which InsertOrUpdate creates beforehand.
        /// </summary>
        private const string UpdateConnectionParams = "UPDATE \"DeviceConnectionParams\" SET \"tcp_port\"=@tcpPort, \"snmp_timeout\"=@snmpTimeout, " +
            "\"snmp_retries\"=@snmpRetries, \"is_use_ssl\"=@isUseSsl, \"authentication_type\"=@authenticationType, \"login_user_name\"=@loginUserName, " +
            "\"password\"=@password, \"use_snmpv1_v2\"=@useSnmpV1V2, \"use_snmpv3\"=@useSnmpV3, \"read_community\"=@readCommunity, " +
            "\"write_community\"=@writeCommunity, \"snmpv3_user_name\"=@snmpV3UserName, \"snmpv3_password\"=@snmpV3Password, " +
            "\"snmpv3_context_name\"=@snmpV3ContextName, \"snmpv3_authentication\"=@snmpV3Authentication, " +
            "\"snmpv3_authentication_method\"=@snmpV3AuthenticationMethod, \"snmpv3_encryption\"=@snmpV3Encryption, " +
            "\"snmpv3_encryption_type\"=@snmpV3EncryptionType WHERE \"device_id\"=@deviceId";

        /// <summary>
        /// FIRST 1 with ORDER BY id DESC returns only the toner row with the highest id. The LEFT
        /// JOINs add container names and color_mono without dropping that row when "Device" or
        /// "DeviceCapability" lacks the device.
        /// </summary>
        private const string SelectLatestToners = "SELECT FIRST 1 \"t\".*, \"d\".\"toner_container_name_black\", \"d\".\"toner_container_name_cyan\", " +
            "\"d\".\"toner_container_name_magenta\", \"d\".\"toner_container_name_yellow\", \"d\".\"toner_container_name_waste\", \"c\".\"color_mono\" " +
            "FROM \"DeviceToners\" \"t\" LEFT JOIN \"Device\" \"d\" ON \"d\".\"device_id\"=\"t\".\"device_id\" " +
            "LEFT JOIN \"DeviceCapability\" \"c\" ON \"c\".\"device_id\"=\"t\".\"device_id\" WHERE \"t\".\"device_id\"=@deviceId ORDER BY \"t\".\"id\" DESC";

        public DeviceAdaptorParams GetDeviceAdaptorParams(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Null when the device has no parameters row or no base-information row, because
                // of the inner join.
                return db.SelectMultiple(SelectConnectionParams, new[] { db.CreateParameter("deviceId", deviceId) }, ReadAdaptorParams).FirstOrDefault();
            }
        }

        public DeviceConnectionParams GetDeviceConnectionParams(string deviceId)
        {
            // Returns the adaptor object as its base type, so the extra address, model and brand
            // fields are still present at run time.
            return GetDeviceAdaptorParams(deviceId);
        }

        public void UpdateDeviceConnectionParameters(IEnumerable<string> deviceIds, DeviceConnectionParams p)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // All ids are updated in one transaction, and Commit is reached only after every
                // UPDATE has run; an empty id list commits nothing.
                db.BeginTransaction();
                foreach (string deviceId in deviceIds)
                {
                    // The same settings are applied to each id; booleans are stored as 1 or 0 and
                    // enums as their int value, matching how ReadAdaptorParams reads them back.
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
                    // One scalar query per id; a missing "Device" row gives null and the id is
                    // left out of the result, so callers must use TryGetValue.
                    object status = db.ExecuteScalar("SELECT \"status\" FROM \"Device\" WHERE \"device_id\"=@deviceId", db.CreateParameter("deviceId", deviceId));
                    if (status != null)
                    {
                        // Convert.ToInt32 accepts whichever integer type the provider returns; a
                        // repeated id just overwrites its own entry.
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
                // Affects no row for an unknown device and reports nothing back.
                db.ExecuteNonQuery("UPDATE \"Device\" SET \"status\"=@status WHERE \"device_id\"=@deviceId",
                    db.CreateParameter("status", (int)status), db.CreateParameter("deviceId", deviceId));
            }
        }

        public bool IsJalrovikDevice(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                object brand = db.ExecuteScalar("SELECT \"brand_name\" FROM \"Device\" WHERE \"device_id\"=@deviceId", db.CreateParameter("deviceId", deviceId));
                // "as string" gives null both for a missing row and for a NULL brand, so either
                // case yields false; the comparison with the fixed literal ignores case.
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
                // Matches the host against either the IP address or the host name, keeping only
                // devices flagged as local-agent and registered.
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
            // Returns early so no connection is opened and no empty "IN ()" list, which SQL
            // rejects, is ever built.
            if (addresses == null || addresses.Count == 0)
                return new List<string>();

            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = addresses.Select((address, i) => db.CreateParameter("address" + i, address)).ToArray();
                string list = string.Join(",", addresses.Select((address, i) => "@address" + i));
                // The registration filter is appended only on request; ToList reads the rows
                // before the controller is disposed.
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
                // The lambda advances the reader itself, so an empty result gives null rather than
                // an empty counter object.
                return db.Select("SELECT FIRST 1 * FROM \"DeviceCounter\" WHERE \"device_id\"=@deviceId ORDER BY \"id\" DESC",
                    new[] { db.CreateParameter("deviceId", deviceId) },
                    r => r.Read() ? DeviceConverter.GetOneCounterGatewayFrom<DeviceCountersGateway>(r) : null);
            }
        }

        public IEnumerable<DeviceBaseInfoLight> GetDeviceBaseInfoLight(IEnumerable<string> deviceIds)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // One query per id, flattened; ToList forces the lazy SelectMany to run while the
                // controller is still open. Ids without base information add nothing, and a
                // missing "Device" row makes IsLocalDeviceAgent false.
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
            // MAX over no rows yields NULL, which SelectTime turns into null.
            return SelectTime("SELECT MAX(\"value_updated\") FROM \"DeviceCounter\" WHERE \"device_id\"=@deviceId", deviceId);
        }

        /// <summary>Time of the last successful counters post (a failed post is retried with the same values).</summary>
        public DateTime? GetLastCountersPostingTimeOfCurrentDevice(string deviceId)
        {
            // The post_counter_result=1 condition makes a device whose last post failed return no
            // row, so the result is null, not a stale time.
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

        /// <summary>Host name and address of the device with its latest toner levels; null for an unknown device.</summary>
        public DeviceBaseInfo GetDeviceBaseInfo(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Null for an unknown device; the method then returns without querying toners.
                var device = db.SelectMultiple("SELECT \"device_id\", \"host_name\", \"ip_address\", \"serial_number\" FROM \"DeviceBaseInfo\" WHERE \"device_id\"=@deviceId",
                    new[] { db.CreateParameter("deviceId", deviceId) }, r => new DeviceBaseInfo
                    {
                        DeviceId = r.GetStringNullable("device_id"),
                        HostName = r.GetStringNullable("host_name"),
                        IpAddress = r.GetStringNullable("ip_address"),
                        SerialNumber = r.GetStringNullable("serial_number")
                    }).FirstOrDefault();
                if (device != null)
                {
                    // The same controller reads the latest toner row; without one, an empty
                    // DeviceToners is set, so a found device never has null Toners.
                    device.Toners = db.SelectMultiple(SelectLatestToners, new[] { db.CreateParameter("deviceId", deviceId) }, ReadToners).FirstOrDefault() ?? new DeviceToners();
                }
                return device;
            }
        }

        /// <summary>Latest toner levels and container indexes; null when none were stored.</summary>
        public DeviceConsumables GetCurrentDeviceConsumables(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Unlike GetDeviceBaseInfo, this returns null instead of an empty object when no
                // toner row exists.
                return db.SelectMultiple(SelectLatestToners, new[] { db.CreateParameter("deviceId", deviceId) }, r => new DeviceConsumables
                {
                    Black = r.GetIntNullable("black"),
                    Cyan = r.GetIntNullable("cyan"),
                    Magenta = r.GetIntNullable("magenta"),
                    Yellow = r.GetIntNullable("yellow"),
                    BlackTonerIndex = r.GetIntNullable("toner_index_black"),
                    CyanTonerIndex = r.GetIntNullable("toner_index_cyan"),
                    MagentaTonerIndex = r.GetIntNullable("toner_index_magenta"),
                    YellowTonerIndex = r.GetIntNullable("toner_index_yellow")
                }).FirstOrDefault();
            }
        }

        /// <summary>Life counters of the latest "DeviceCounter" row (all empty when none was stored).</summary>
        public DeviceLifeCounters GetDeviceLifeCounters(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // ReadLong is used because these counters may come back as any integer width or
                // NULL; with no counter row an empty DeviceLifeCounters is returned.
                return db.SelectMultiple("SELECT FIRST 1 \"life_count_total\", \"color_life_count_total\", \"total_total\" FROM \"DeviceCounter\" WHERE \"device_id\"=@deviceId ORDER BY \"id\" DESC",
                    new[] { db.CreateParameter("deviceId", deviceId) }, r => new DeviceLifeCounters
                    {
                        LifeCountTotal = ReadLong(r, "life_count_total"),
                        ColorLifeCountTotal = ReadLong(r, "color_life_count_total"),
                        TotalTotal = ReadLong(r, "total_total")
                    }).FirstOrDefault() ?? new DeviceLifeCounters();
            }
        }

        /// <summary>Color capability (color_mono 1 = color) and toner pattern from "DeviceCapability".</summary>
        public DeviceTonerStatus GetDeviceTonerStatus(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // IsColor has three states: a NULL color_mono gives null, 1 gives true, and any
                // other value (for example 0) gives false. With no capability row an empty status
                // object is returned.
                return db.SelectMultiple("SELECT \"color_mono\", \"toner_pattern\" FROM \"DeviceCapability\" WHERE \"device_id\"=@deviceId",
                    new[] { db.CreateParameter("deviceId", deviceId) }, r => new DeviceTonerStatus
                    {
                        IsColor = r.GetIntNullable("color_mono") == null ? (bool?)null : r.GetIntNullable("color_mono") == 1,
                        TonerPattern = r.GetEnum<DeviceTonerPattern>("toner_pattern")
                    }).FirstOrDefault() ?? new DeviceTonerStatus();
            }
        }

        public IEnumerable<OptionalFunction> GetOptionalFunctions(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.SelectMultiple("SELECT \"function_type\", \"status\" FROM \"DeviceOptionalFunction\" WHERE \"device_id\"=@deviceId",
                    new[] { db.CreateParameter("deviceId", deviceId) }, r => new OptionalFunction
                    {
                        Type = r.GetEnum<OptionalFunctionType>("function_type"),
                        Status = r.GetEnum<StatusType>("status")
                    });
            }
        }

        /// <summary>HyPAS applications of the device; "category" holds the HyPASCategory numbers separated by commas.</summary>
        public IEnumerable<HyPASApplication> GetHyPASApplications(string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Category "1,3" becomes [1, 3]; null or empty gives an empty list,
                // RemoveEmptyEntries skips the blank in "1,,3", and int.Parse throws on a
                // non-numeric entry. The paired flags use the same three-state pattern as IsColor.
                return db.SelectMultiple("SELECT * FROM \"DeviceHyPASApplication\" WHERE \"device_id\"=@deviceId",
                    new[] { db.CreateParameter("deviceId", deviceId) }, r => new HyPASApplication
                    {
                        DeviceId = r.GetStringNullable("device_id"),
                        Id = r.GetStringNullable("app_id"),
                        Name = r.GetStringNullable("name"),
                        Version = r.GetStringNullable("version"),
                        Manufacturer = r.GetStringNullable("manufacturer"),
                        Status = r.GetEnum<HyPASStatus>("status"),
                        Type = r.GetEnum<HyPASProgramType>("program_type"),
                        IsActivationKeyRequired = r.GetIntNullable("is_activation_key_required") == null ? (bool?)null : r.GetIntNullable("is_activation_key_required") == 1,
                        TrialLicenseCanBeEnabled = r.GetIntNullable("trial_license_can_be_enabled") == null ? (bool?)null : r.GetIntNullable("trial_license_can_be_enabled") == 1,
                        LicenseDate = r.GetDateTimeNullable("license_date"),
                        TrialExpirationDate = r.GetDateTimeNullable("trial_expiration_date"),
                        RemainingTrialCounts = r.GetIntNullable("remaining_trial_counts"),
                        LicenseType = r.GetEnumNullable<LicenseType>("license_type"),
                        StateType = r.GetEnumNullable<ApplicationStateType>("state_type"),
                        Category = (r.GetStringNullable("category") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(c => (HyPASCategory)int.Parse(c)).ToList()
                    });
            }
        }

        /// <summary>
        /// Maps a SelectLatestToners row for GetDeviceBaseInfo; levels, indexes and capacities stay
        /// null where the columns are NULL.
        /// </summary>
        private static DeviceToners ReadToners(IDataReader r)
        {
            return new DeviceToners
            {
                Black = r.GetIntNullable("black"),
                Cyan = r.GetIntNullable("cyan"),
                Magenta = r.GetIntNullable("magenta"),
                Yellow = r.GetIntNullable("yellow"),
                BlackTonerIndex = r.GetIntNullable("toner_index_black"),
                CyanTonerIndex = r.GetIntNullable("toner_index_cyan"),
                MagentaTonerIndex = r.GetIntNullable("toner_index_magenta"),
                YellowTonerIndex = r.GetIntNullable("toner_index_yellow"),
                MaxCapacityBlack = r.GetIntNullable("max_capacity_black"),
                MaxCapacityCyan = r.GetIntNullable("max_capacity_cyan"),
                MaxCapacityMagenta = r.GetIntNullable("max_capacity_magenta"),
                MaxCapacityYellow = r.GetIntNullable("max_capacity_yellow"),
                BlackTonerName = r.GetStringNullable("toner_container_name_black"),
                CyanTonerName = r.GetStringNullable("toner_container_name_cyan"),
                MagentaTonerName = r.GetStringNullable("toner_container_name_magenta"),
                YellowTonerName = r.GetStringNullable("toner_container_name_yellow")
            };
        }

        private static long? ReadLong(IDataReader r, string column)
        {
            // The reader indexer returns DBNull for SQL NULL, which must be tested before
            // converting.
            object value = r[column];
            // Convert.ToInt64 widens any numeric provider type, such as int or decimal, to long.
            return value == null || value is DBNull ? (long?)null : Convert.ToInt64(value);
        }

        private DateTime? SelectTime(string sql, string deviceId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                object value = db.ExecuteScalar(sql, db.CreateParameter("deviceId", deviceId));
                // Null covers both "no row" (ExecuteScalar returns null) and a NULL value
                // (DBNull), as from MAX over an empty set or a missing posting time.
                return value == null || value is DBNull ? (DateTime?)null : Convert.ToDateTime(value);
            }
        }

        /// <summary>
        /// Maps a SelectConnectionParams row: missing numbers become 0, flags are true only for the
        /// stored value 1, and enums fall back to value 0. "dcp".* supplies
        /// command_center_password, which UpdateConnectionParams does not write.
        /// </summary>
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
