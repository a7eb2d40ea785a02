/*
 * Turns the result sets of the device queries into domain objects, and holds the SQL those readers
 * come from and the parameters those queries bind. Each converter takes a reader whose command has
 * already run and advances it itself, except GetAllTonersGateway, which leaves that to
 * DeviceConverter.GetTonersGateway. Single-row converters read at most one row and return null
 * when none comes back. Collection converters drain the reader. The shared encryptor decrypts the
 * proxy password read here, and DbParamsHelper encrypts it with the same instance before it is
 * written.
 */
using OBROVIK.DataAccess.Data.Device;
using OBROVIK.DataAccess.DbController.Extensions;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using System;
using System.Collections.Generic;
using System.Data;

namespace SyreVo.DataAccess.Data.Device.Convertor
{
    class DeviceConvertor
    {
        /// <summary>
        /// Shared by all calls. Decrypt on the proxy password must undo the Encrypt that
        /// DbParamsHelper applies when storing it.
        /// </summary>
        private static IEncryption encryptor = EncryptWithRijndaelAlgorithm.Instance;

        /// <summary>
        /// Reads the single row of GetDiscoveredDevicesCount by position: column 0 is
        /// target_device_count and column 1 is new_device_count. For example, a task that matched 5
        /// devices, 2 of them discovered after it started, gives (5, 2).
        /// </summary>
        internal static (int devicesTargeted, int devicesDiscovered) GetDeviceCount(IDataReader dataReader)
        {
            dataReader.Read();
            int allDevices = Convert.ToInt32(dataReader.GetValue(0));
            int newDevices = Convert.ToInt32(dataReader.GetValue(1));
            return (allDevices, newDevices);
        }

        internal static ProxySettings GetDeviceProxySettings(IDataReader dataReader)
        {
            ProxySettings proxyConfig = new ProxySettings();
            // If several proxy rows come back, each overwrites the fields, so the last row wins.
            // With no rows, an empty ProxySettings is returned, not null.
            while (dataReader.Read())
            {
                proxyConfig.HostName = dataReader.GetStringNullable("host_name");
                proxyConfig.UserName = dataReader.GetStringNullable("user_name");
                proxyConfig.Password = encryptor.Decrypt(dataReader.GetStringNullable("password"));
                proxyConfig.Port = dataReader.GetIntNullable("port");
                // sp_error comes from a LEFT JOIN to Device, so it may be missing; a missing value
                // counts as no error.
                proxyConfig.HasError = (dataReader.GetBooleanNullable("sp_error")).GetValueOrDefault();
            }
            return proxyConfig;
        }

        /// <summary>
        /// Serves the light lookups by serial number or MAC address. Only the first row is used, so
        /// if several devices share the key, the one the database returns first wins.
        /// </summary>
        internal static GwDeviceBaseInfo GetGwDeviceBaseInfo(IDataReader dataReader)
        {
            if (dataReader.Read())
            {
                return new GwDeviceBaseInfo()
                {
                    DeviceId = dataReader.GetString(dataReader.GetOrdinal("device_id")),
                    Description = dataReader.GetStringNullable("description"),
                    IpAddress = dataReader.GetStringNullable("ip_address"),
                    ModelName = dataReader.GetStringNullable("model_name"),
                    SerialNumber = dataReader.GetStringNullable("serial_number"),
                    BaseModelName = dataReader.GetStringNullable("base_model_name"),
                    BrandName = dataReader.GetStringNullable("brand_name")
                };
            }
            return null;
        }

        /// <summary>
        /// Keys each converted row by device_id. A later row for the same device replaces the
        /// earlier one, and a null device_id would make the dictionary indexer throw.
        /// </summary>
        internal static Dictionary<string, DeviceCountersGateway> GetAllCountersGateway(IDataReader dataReader)
        {
            Dictionary<string, DeviceCountersGateway> countersDict = new Dictionary<string, DeviceCountersGateway>();
            while (dataReader.Read())
            {
                DeviceCountersGateway counters = DeviceConverter.GetOneCounterGatewayFrom<DeviceCountersGateway>(dataReader);
                string deviceId = dataReader.GetStringNullable("device_id");
                countersDict[deviceId] = counters;
            }
            return countersDict;
        }

        internal static Dictionary<string, TonersGateway> GetAllTonersGateway(IDataReader dataReader)
        {
            Dictionary<string, TonersGateway> tonersDict = new Dictionary<string, TonersGateway>();
            // This loop never calls Read itself. It ends only when GetTonersGateway returns null,
            // so advancing the reader must happen inside that call.
            while (true)
            {
                var toners = DeviceConverter.GetTonersGateway(dataReader);
                if (toners == null) break;
                var deviceId = dataReader.GetStringNullable("device_id");
                tonersDict[deviceId] = toners;
            }
            return tonersDict;
        }

        /// <summary>
        /// Drains the reader and converts each row with the given delegate. It returns an empty
        /// list when there are no rows.
        /// </summary>
        private static List<T> ModelsFrom<T>(IDataReader dataReader, Func<IDataReader, T> convertOneRow)
        {
            List<T> result = new List<T>();
            while (dataReader.Read())
            {
                T tableRow = convertOneRow(dataReader);
                result.Add(tableRow);
            }
            return result;
        }

        internal static List<int> GetTaskIds(IDataReader dataReader)
        {
            return ModelsFrom(dataReader, reader => reader.GetInt32(dataReader.GetOrdinal("task_id")));
        }

        /// <summary>
        /// Thresholds are nullable ints, but toner_unknown is read as a required boolean.
        /// </summary>
        internal static DeviceNotificationSettings GetNotificationSettings(IDataReader dataReader)
        {
            if (dataReader.Read())
            {
                return new DeviceNotificationSettings()
                {
                    BlackLevelCritical = dataReader.GetIntNullable("black_critical"),
                    CyanLevelCritical = dataReader.GetIntNullable("cyan_critical"),
                    YellowLevelCritical = dataReader.GetIntNullable("yellow_critical"),
                    MagentaLevelCritical = dataReader.GetIntNullable("magenta_critical"),
                    TonerUnknownNotification = dataReader.GetBoolean(dataReader.GetOrdinal("toner_unknown"))
                };
            }
            return null;
        }

        /// <summary>
        /// The result is fully built before it is returned, so the reader can be closed afterwards.
        /// colorant may be absent, but type, level, max_capacity and name must be present.
        /// </summary>
        internal static IEnumerable<GeneralConsumable> GeneralConsumableFrom(IDataReader dataReader)
        {
            List<GeneralConsumable> results = new List<GeneralConsumable>();
            while (dataReader.Read())
            {
                GeneralConsumable generalConsumable = new GeneralConsumable();
                generalConsumable.Colorant = dataReader.GetEnumNullable<TonerColorant>("colorant");
                generalConsumable.Type = dataReader.GetEnum<ConsumableType>("type");
                generalConsumable.Level = dataReader.GetInt32(dataReader.GetOrdinal("level"));
                generalConsumable.MaxCapacity = dataReader.GetInt32(dataReader.GetOrdinal("max_capacity"));
                generalConsumable.Name = dataReader.GetString(dataReader.GetOrdinal("name"));
                results.Add(generalConsumable);
            }

            return results;
        }
    }
}
