/*
 * Turns the rows of a device list query into DeviceListItemModel objects, and reads a row count
 * from a separate result. DeviceList walks the reader and maps each row through GetSingleDevice.
 * GetSingleDevice fills the fixed columns and derives the competitor and single-point flags. It
 * localizes the registration error through the shared resource manager and adds a value to
 * OptionalValues only for each requested optional column. The caller keeps the reader, which is
 * neither closed nor disposed here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using OBROVIK.DataAccess.DbController.Extensions;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Resources;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.DeviceList;
using SyreVo.Utility.DomainModel.DeviceList.Enums;

namespace SyreVo.DataAccess.Data.DeviceList.Converter
{
    internal class DeviceListConverter
    {
        /// <summary>
        /// Resolved once from the IoC container in the static constructor, so the container must be
        /// configured before this class is first touched. Every localization call shares this
        /// instance.
        /// </summary>
        private static readonly IResourceManager _resourceManager;

        static DeviceListConverter()
        {
            _resourceManager = IoC.Instance().Get<IResourceManager>();
        }

        /// <summary>
        /// Reads until the reader is exhausted, so an empty result gives an empty list rather than
        /// null. Rows the caller already consumed are not revisited.
        /// </summary>
        internal static List<DeviceListItemModel> DeviceList(IDataReader dataReader, IEnumerable<OptionalColumn> optionalColumns, string lang)
        {
            List<DeviceListItemModel> items = new List<DeviceListItemModel>();

            while (dataReader.Read())
            {
                items.Add(GetSingleDevice(dataReader, optionalColumns, lang));
            }

            return items;
        }

        private static DeviceListItemModel GetSingleDevice(IDataReader dataReader, IEnumerable<OptionalColumn> optionalColumns, string lang)
        {
            DeviceListItemModel item = new DeviceListItemModel();

            // device_id and ip_address are read with plain GetString, so these columns are
            // expected to be non-NULL. The other text columns go through GetStringNullable.
            item.DeviceId = dataReader.GetString(dataReader.GetOrdinal("device_id"));
            item.ModelName = dataReader.GetStringNullable("model_name");
            item.IpAddress = dataReader.GetString(dataReader.GetOrdinal("ip_address"));
            item.HostName = dataReader.GetStringNullable("host_name");
            item.VendorName = dataReader.GetStringNullable("oem_brand_name");
            var brandName = dataReader.GetStringNullable("brand_name");
            // Any brand other than the fixed literal marks the device as a competitor, and so does
            // a NULL brand_name, because string.Equals with null is false. The match ignores case.
            item.IsCompetitor = !string.Equals(brandName, "JALROVIK", StringComparison.InvariantCultureIgnoreCase);
            item.SerialNumber = dataReader.GetStringNullable("serial_number");
            item.GroupName = dataReader.GetStringNullable("group_name");
            item.RegistrationStatus = dataReader.GetEnum<RegistrationStatus>("registered_to_dordalix");
            // This name is the alias produced by the IIF expression in
            // DeviceListColumnNames.ConnectionStatus, so the two must stay in step.
            item.ConnectionStatus = dataReader.GetEnum<ConnectionStatus>("connectionStatus");
            item.RegistrationType = dataReader.GetEnum<RegistrationType>("registration_type");
            item.ConnectionType = dataReader.GetEnum<ConnectionType>("connection_type");
            item.IsLocalDeviceAgent = dataReader.GetBoolean(dataReader.GetOrdinal("is_local_device_agent"));
            item.DeviceAgentVersion = dataReader.GetEnum<DeviceAgentVersionSupport>("device_agent_version");
            // Because && short-circuits, sp_in_use is read only when the row is registered, has
            // one of the three listed registration types and has agent version 2 or 3. For
            // example, a registered Gateway device on Version3 with sp_in_use true is
            // single-point, while the same device on any other version is not.
            item.IsSinglePoint = item.RegistrationStatus == RegistrationStatus.Registered
                && (item.RegistrationType == RegistrationType.DeviceAgent
                    || item.RegistrationType == RegistrationType.DeviceAgentAndGateway
                    || item.RegistrationType == RegistrationType.Gateway)
                && (item.DeviceAgentVersion == DeviceAgentVersionSupport.Version2
                    || item.DeviceAgentVersion == DeviceAgentVersionSupport.Version3)
                && dataReader.GetBoolean(dataReader.GetOrdinal("sp_in_use"));
            // A NULL wsd_connection becomes NotApplicable instead of staying null.
            item.WsdConnection = dataReader.GetEnumNullable<WsdConnection>("wsd_connection") ?? WsdConnection.NotApplicable;
            var registrationError = dataReader.GetEnumNullable<OperationStatusInfo>("registration_error");            
            item.RegistrationError = LocalizeOperationStatus(registrationError, lang);
            
            // Each optional block reads its columns only when that column is requested, so the
            // requested set must match what the reader holds, since GetOrdinal fails on an unknown
            // name. Each key is added at most once per item.
            if (optionalColumns.Contains(OptionalColumn.SnmpSettings))
            {
                var optional = new SnmpVersionSettings();
                optional.UseSnmpV12 = dataReader.GetBoolean(dataReader.GetOrdinal("use_snmpv1_v2"));
                optional.UseSnmpV3 = dataReader.GetBoolean(dataReader.GetOrdinal("use_snmpv3"));
                item.OptionalValues.Add(OptionalColumn.SnmpSettings, optional);
            }

            if (optionalColumns.Contains(OptionalColumn.UseSsl))
            {
                bool useSsl = dataReader.GetBoolean(dataReader.GetOrdinal("is_use_ssl"));
                item.OptionalValues.Add(OptionalColumn.UseSsl, useSsl);
            }

            if (optionalColumns.Contains(OptionalColumn.AlertsResult))
            {
                bool? alertsResult = dataReader.GetBooleanNullable("post_alerts_result");
                item.OptionalValues.Add(OptionalColumn.AlertsResult, alertsResult);
            }

            if (optionalColumns.Contains(OptionalColumn.AlertsResultTime))
            {
                DateTime? alertsResultTime = dataReader.GetDateTimeNullable("post_alerts_result_time");
                item.OptionalValues.Add(OptionalColumn.AlertsResultTime, alertsResultTime);
            }

            if (optionalColumns.Contains(OptionalColumn.CounterResult))
            {
                bool? counterResult = dataReader.GetBooleanNullable("post_counter_result");
                item.OptionalValues.Add(OptionalColumn.CounterResult, counterResult);
            }

            if (optionalColumns.Contains(OptionalColumn.CounterResultTime))
            {
                DateTime? counterResultTime = dataReader.GetDateTimeNullable("post_counter_result_time");
                item.OptionalValues.Add(OptionalColumn.CounterResultTime, counterResultTime);
            }

            if (optionalColumns.Contains(OptionalColumn.ConsumableResult))
            {
                bool? consumablesResult = dataReader.GetBooleanNullable("post_consumable_result");
                item.OptionalValues.Add(OptionalColumn.ConsumableResult, consumablesResult);
            }

            if (optionalColumns.Contains(OptionalColumn.ConsumableResultTime))
            {
                DateTime? consumablesResultTime = dataReader.GetDateTimeNullable("post_consumable_result_time");
                item.OptionalValues.Add(OptionalColumn.ConsumableResultTime, consumablesResultTime);
            }

            if (optionalColumns.Contains(OptionalColumn.MacAddress))                    
            {
                var macAddress = dataReader.GetStringNullable("mac_address");
                item.OptionalValues.Add(OptionalColumn.MacAddress, macAddress);
            }

            return item;
        }

        /// <summary>
        /// Returns the first column of the first row as a 64-bit value and stops there. With no
        /// rows it returns 0.
        /// </summary>
        internal static long Count(IDataReader dataReader)
        {
            while (dataReader.Read())
            {
                return dataReader.GetInt64(0);
            }

            return 0;
        }

        private static string LocalizeOperationStatus(OperationStatusInfo? operationStatusInfo, string lang)
        {
            // A missing status and NoInfo both give null, so no error text is shown for them.
            if (operationStatusInfo == null || operationStatusInfo == OperationStatusInfo.NoInfo)
                return null;

            // This sits outside the try, so a null or unknown lang throws here instead of reaching
            // the fallback below.
            var resourceManagerCulture = CultureInfo.GetCultureInfo(lang);
            var enumKey = operationStatusInfo.ToString();

            // The status is mapped to the StringKey member with the same name. If there is no such
            // member, or the lookup throws, the raw enum name is returned, e.g. a status named X
            // with no StringKey.X yields "X".
            try
            {
                var key = (StringKey)Enum.Parse(typeof(StringKey), enumKey);
                return _resourceManager.GetString(key, resourceManagerCulture);
            }
            catch
            {
                return enumKey;
            }
        }
    }
}
