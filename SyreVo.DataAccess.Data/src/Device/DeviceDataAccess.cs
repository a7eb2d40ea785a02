/*
 * Reads and writes device rows in the database: registration and connection state, proxy settings,
 * single-point flags, notification settings, consumables and imported passwords. It also prunes
 * historical counter, toner and alert rows. Each public method opens its own controller from
 * DatabaseFactory with the inherited Settings and ConnectionString and disposes it at the end of a
 * using block, so no connection or transaction outlives one call. Some methods catch every
 * exception, log it and return nothing or null, while others let exceptions reach the caller. Both
 * UpdateDeviceInfo overloads then run ResetPollingPostingIfNeeded on the same controller, so a
 * switch to managed or web-app registration clears stored posting results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.Device.Convertor;
using SyreVo.DataAccess.Data.Device.Helper;
using SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.DeviceRegistration;

namespace SyreVo.DataAccess.Data.Device
{
    /// <summary>
    /// The attribute ties this class to IDeviceDataAccess for the IoC container.
    /// </summary>
    [ImplementationOf(typeof(IDeviceDataAccess))]
    public class DeviceDataAccess : BaseDataAccess, IDeviceDataAccess
    {
        /// <summary>
        /// The logger is resolved from the IoC container only when _logger is first read, so
        /// building this class does not resolve it.
        /// </summary>
        private readonly Lazy<ILogger<DeviceDataAccess>> lazyLogger = IoC.Instance().GetLazy<ILogger<DeviceDataAccess>>();
        /// <summary>
        /// Every logging path goes through this property, which forces the lazy value on first use.
        /// </summary>
        private ILogger<DeviceDataAccess> _logger => lazyLogger.Value;

        /// <summary>
        /// Sets registration and connection type only. Errors from either statement are logged and
        /// swallowed, so the caller cannot tell whether the row changed.
        /// </summary>
        public void UpdateDeviceInfo(string deviceId, RegistrationType registrationType, ConnectionType connectionType)
        {
            using (IDbController c = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                try
                {
                    c.ExecuteNonQuery(
                       @"UPDATE ""Device"" 
                                            SET 
                                                ""registration_type"" = @registrationType,
                                                ""connection_type"" = @connectionType
                                            WHERE ""device_id"" = @deviceId",
                       c.CreateParameter("deviceId", deviceId),
                       c.CreateParameter("registrationType", registrationType),
                       c.CreateParameter("connectionType", connectionType));
                    // Runs after the Device update on the same controller. If the update throws,
                    // control jumps to the catch and the reset is skipped.
                    ResetPollingPostingIfNeeded(c, deviceId, registrationType);
                }
                catch (Exception ex)
                {
                    _logger.LogError(
                        $"UpdateDeviceInfo(): there was an exception while executing UpdateDeviceInfo query, ex: {ex}");
                }
            }
        }

        /// <summary>
        /// Unlike the shorter overload, this one catches nothing, so database errors reach the
        /// caller.
        /// </summary>
        public void UpdateDeviceInfo(string deviceId, RegistrationType registrationType,
            ConnectionType connectionType, bool isRegistered, bool isDeviceSupportsManagedRegistration, bool updateRegistration)
        {
            // With updateRegistration true, the full query also binds null to group_name and
            // registered_on, clearing them. With false, only connection_type and
            // is_monitor_mode_supported change. Every parameter is still created either way.
            // Example: updateRegistration false with MANAGED writes just those two columns to
            // Device.
            string updateQuery = updateRegistration ?
            @"UPDATE ""Device"" 
                                            SET ""registration_type"" = @registrationType,
                                                ""connection_type"" = @connectionType,
                                                ""registered_to_dordalix"" = @registered_to_dordalix,
                                                ""is_monitor_mode_supported"" = @is_monitor_mode_supported,
                                                ""group_name"" = @group_name,
                                                ""registered_on"" = @registered_on
                                            WHERE ""device_id"" = @deviceId" :
            @"UPDATE ""Device"" 
                                            SET 
                                                ""connection_type"" = @connectionType,
                                                ""is_monitor_mode_supported"" = @is_monitor_mode_supported
                                            WHERE ""device_id"" = @deviceId";

            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                dbController.ExecuteNonQuery(
                    updateQuery,
                    dbController.CreateParameter("deviceId", deviceId),
                    dbController.CreateParameter("registrationType", registrationType),
                    dbController.CreateParameter("connectionType", connectionType),
                    dbController.CreateParameter("registered_to_dordalix", isRegistered),
                    dbController.CreateParameter("is_monitor_mode_supported", isDeviceSupportsManagedRegistration),
                    dbController.CreateParameter("group_name", null),
                    dbController.CreateParameter("registered_on", null));

                // Applied even when updateRegistration is false, because the reset depends only on
                // the registrationType argument, not on what was written to Device.
                ResetPollingPostingIfNeeded(dbController, deviceId, registrationType);
            }
        }

        /// <summary>
        /// Clears the stored posting results and their times for counters, consumables and alerts
        /// in DeviceBaseInfo, but only for MANAGED or KMWEBAPP. Any other type leaves them as they
        /// are. It uses the caller's controller and lets failures propagate to the caller.
        /// </summary>
        private void ResetPollingPostingIfNeeded(IDbController dbController, string deviceId, RegistrationType registrationType)
        {
            if (registrationType == RegistrationType.MANAGED || registrationType == RegistrationType.KMWEBAPP)
            {
                dbController.ExecuteNonQuery(
                  @"UPDATE ""DeviceBaseInfo""
SET ""post_counter_result""=NULL,
    ""post_counter_result_time""=NULL,
    ""post_consumable_result""=NULL,
    ""post_consumable_result_time""=NULL,
    ""post_alerts_result""=NULL,
    ""post_alerts_result_time""=NULL
WHERE ""device_id""=@deviceId;",
                  dbController.CreateParameter("deviceId", deviceId)
                  );
            }
        }

        /// <summary>
        /// Removes only the DeviceBaseInfo row for the id. Failures are logged, not thrown.
        /// </summary>
        public void DeleteDeviceGwFull(string deviceId)
        {
            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                try
                {
                    dbController.ExecuteNonQuery(@"
              DELETE FROM ""DeviceBaseInfo""
                WHERE ""device_id"" = @deviceId",
                 dbController.CreateParameter("deviceId", deviceId));
                }
                catch (Exception ex)
                {
                    _logger.LogError(
                        $"DeleteDeviceGwFull(): there was an exception while executing DeleteDeviceBaseInfo query, ex: {ex}");
                }
            }
        }

        /// <summary>
        /// Counts devices whose address matches a target of the task's operations, and how many of
        /// those were discovered strictly after the task started. A null discovered_on is not
        /// counted as new. A target matches when it equals the IP or host name ignoring case, or is
        /// the host name followed by a dot. Example: target 'PRN1.corp.local' matches host name
        /// 'prn1'. The joins yield one row per matching operation, so a device matched by two
        /// operations counts twice. Returns null on any error.
        /// </summary>
        public (int TargetDevicesCount, int DiscoveredDevicesCount)? GetDeviceDiscoveredCount(int taskId)
        {
            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                try
                {
                    return dbController.Select<(int TargetDevicesCount, int DiscoveredDevicesCount)>(
                        @"SELECT COUNT(*) AS target_device_count, COUNT(IIF(""Device"".""discovered_on""> ""Tasks"".""start_time"", 1, NULL)) AS new_device_count
              FROM ""Device""
              INNER JOIN ""DeviceBaseInfo"" ON ""Device"".""device_id"" = ""DeviceBaseInfo"".""device_id""
              INNER JOIN ""Operations"" ON UPPER(""Operations"".""target"") = UPPER(""DeviceBaseInfo"".""ip_address"") OR UPPER(""Operations"".""target"") = UPPER(""DeviceBaseInfo"".""host_name"") OR UPPER(""Operations"".""target"") LIKE UPPER(""DeviceBaseInfo"".""host_name"") || '.%'
              INNER JOIN ""Tasks"" ON ""Tasks"".""task_id"" = ""Operations"".""task_id""
              WHERE ""Operations"".""task_id"" = @taskId",
                        new IDbDataParameter[] { dbController.CreateParameter("taskId", taskId) },
                        DeviceConvertor.GetDeviceCount);
                }
                catch (Exception ex)
                {
                    _logger.LogError(
                        $"GetDeviceDiscoveredCount(): there was an exception while executing GetDiscoveredDevicesCount query, ex: {ex}");
                    return null;
                }
            }
        }

        /// <summary>
        /// Looks up by serial number first. It falls back to the MAC address only when nothing was
        /// found and a MAC was given, so an empty MAC can leave the result null. The LEFT JOIN
        /// keeps DeviceBaseInfo rows with no Device row. Exceptions are not caught here.
        /// </summary>
        public GwDeviceBaseInfo GetDeviceBaseInfoLightBySnOrMac(string serialNumber, string macAddress)
        {
            // Replaced by the first Select's result in every case.
            GwDeviceBaseInfo result = new GwDeviceBaseInfo();
            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                result = dbController.Select<GwDeviceBaseInfo>(@"
            SELECT ""DeviceBaseInfo"".""device_id""
                  ,""model_name""
                  ,""base_model_name""
                  ,""serial_number""
                  ,""ip_address""
                  ,""description""
                  ,""brand_name""
              FROM ""DeviceBaseInfo""
              LEFT JOIN ""Device"" ON ""Device"".""device_id"" = ""DeviceBaseInfo"".""device_id""
              WHERE ""serial_number"" = @serialNumber", new IDbDataParameter[] { dbController.CreateParameter("serialNumber", serialNumber) },
                    DeviceConvertor.GetGwDeviceBaseInfo);

                if (result == null && !string.IsNullOrEmpty(macAddress))
                {
                    result = dbController.Select<GwDeviceBaseInfo>(@"
            SELECT ""DeviceBaseInfo"".""device_id""
                  ,""model_name""
                  ,""base_model_name""
                  ,""serial_number""
                  ,""ip_address""
                  ,""description""
                  ,""brand_name""
              FROM ""DeviceBaseInfo""
              LEFT JOIN ""Device"" ON ""Device"".""device_id"" = ""DeviceBaseInfo"".""device_id""
              WHERE ""mac_address"" = @macAddress", new IDbDataParameter[] { dbController.CreateParameter("macAddress", macAddress) },
                       DeviceConvertor.GetGwDeviceBaseInfo);
                }
            }

            return result;
        }

        /// <summary>
        /// Writes the agent version to Device without catching errors. An unknown id updates no
        /// rows.
        /// </summary>
        public void UpdateDeviceDAVersion(string deviceId, DeviceAgentVersionSupport deviceAgentVersion)
        {
            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                dbController.ExecuteNonQuery(
                    @"
              UPDATE ""Device""
              SET ""device_agent_version"" = @daVersion
              WHERE ""device_id"" = @deviceId",
                    dbController.CreateParameter("deviceId", deviceId),
                    dbController.CreateParameter("daVersion", deviceAgentVersion));
            }
        }

        /// <summary>
        /// A null proxySettings removes the device's stored row instead of writing empty values.
        /// Otherwise Firebird's UPDATE OR INSERT with MATCHING(device_id) updates the existing row
        /// or inserts one, so repeated calls do not add rows for the same device. Errors are logged
        /// with the device id hashed by LogProtector and then swallowed.
        /// </summary>
        public void InsertOrUpdateDeviceProxySettings(string deviceId, ProxySettings proxySettings)
        {
            try
            {
                using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
                {
                    if (proxySettings == null)
                    {
                        dbController.ExecuteNonQuery(
                            @"DELETE FROM ""DeviceProxySetting""" +
                            @"WHERE ""device_id"" = @deviceId",
                            DbParamsHelper.CreateDeviceIdParams(dbController, deviceId));
                    }
                    else
                    {
                        dbController.ExecuteNonQuery(
                            @"UPDATE OR INSERT INTO ""DeviceProxySetting""(""device_id"",""host_name"",""user_name"",""password"",""port"")" +
                            @"VALUES(@deviceId,@hostName,@userName,@password,@port)" +
                            @"MATCHING(""device_id"")",
                            DbParamsHelper.CreateInsertOrUpdateDeviceProxyParams(dbController, deviceId,
                                proxySettings));
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(
                    $"InsertOrUpdateDeviceProxySettings(): there was an exception while executing InsertOrUpdateDeviceProxySettings query, ex: {ex}, deviceId: {LogProtector.Hash(deviceId)}");
            }
        }

        /// <summary>
        /// Overwrites both flags together. GetDeviceProxySettings later reads sp_error back
        /// alongside the proxy row. Errors are logged and swallowed.
        /// </summary>
        public void UpdateSinglePointUsage(string deviceId, bool isInUse, bool hasError)
        {
            try
            {
                using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
                {
                    dbController.ExecuteNonQuery(
                        @"UPDATE ""Device""
                SET ""sp_in_use"" = @inUse,
                    ""sp_error"" = @hasError
                WHERE ""device_id"" = @deviceId",
                        DbParamsHelper.CreateUpdateSinglePointUsageParams(dbController, deviceId, isInUse, hasError));
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"UpdateSinglepointUsage(): deviceId: {LogProtector.Hash(deviceId)}");
            }
        }

        /// <summary>
        /// Joins DeviceProxySetting to Device so the returned settings can carry the sp_error flag
        /// written by UpdateSinglePointUsage. The LEFT JOIN keeps the proxy row even without a
        /// Device row. Returns null on error, and otherwise whatever the convertor yields when no
        /// row exists.
        /// </summary>
        public ProxySettings GetDeviceProxySettings(string deviceId)
        {
            ProxySettings result = null;

            try
            {
                using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
                {
                    result = dbController.Select(
                        @"SELECT ""host_name"",""user_name"",""password"",""port"",""sp_error"" FROM ""DeviceProxySetting"" LEFT JOIN ""Device"" ON ""Device"".""device_id"" = ""DeviceProxySetting"".""device_id"" WHERE ""DeviceProxySetting"".""device_id"" = @deviceId",
                        new IDbDataParameter[] { dbController.CreateParameter("deviceId", deviceId) },
                        DeviceConvertor.GetDeviceProxySettings);
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError(
                    $"GetDeviceProxySettings(): there was an exception while executing GetDeviceProxySettings query, ex: {ex}");
                return null;
            }
        }

        /// <summary>
        /// Keeps only the row with the highest id per device in DeviceCounter and deletes the rest.
        /// The copy into TempIdTable and the delete share one transaction and commit together.
        /// Example: device A with ids 4, 9 and 12 keeps 12. The kept row is chosen by id, while
        /// GetAllCounters picks rows by value_updated.
        /// </summary>
        public void DeleteDeviceHistoricalCounters()
        {
            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                dbController.BeginTransaction();
                dbController.ExecuteNonQuery(
                    @"INSERT INTO ""TempIdTable""
SELECT MAX(""id"")
FROM ""DeviceCounter""
GROUP BY ""device_id""");

                // Deletes every counter row whose id is not in TempIdTable. It must follow the
                // insert above: with an empty TempIdTable, NOT EXISTS holds for every row and all
                // would be deleted.
                dbController.ExecuteNonQuery(
                    @"DELETE FROM ""DeviceCounter"" d
WHERE NOT EXISTS
(
    SELECT FIRST 1 1
    FROM ""TempIdTable"" t
    WHERE t.""ID"" = d.""id""
);");
                dbController.Commit();
            }
        }

        /// <summary>
        /// Same keep-highest-id pattern as DeleteDeviceHistoricalCounters, applied to DeviceToners.
        /// Both methods write their kept ids into the same TempIdTable.
        /// </summary>
        public void DeleteDeviceHistoricalToners()
        {
            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                dbController.BeginTransaction();
                dbController.ExecuteNonQuery(
                    @"INSERT INTO ""TempIdTable""
SELECT MAX(""id"")
FROM ""DeviceToners""
GROUP BY ""device_id""");

                dbController.ExecuteNonQuery(
                    @"DELETE FROM ""DeviceToners"" d
WHERE NOT EXISTS
(
    SELECT FIRST 1 1
    FROM ""TempIdTable"" t
    WHERE t.""ID"" = d.""id""
);");
                dbController.Commit();
            }
        }

        /// <summary>
        /// Removes alerts with is_completed = 1 and leaves the rest. It is a single statement, so
        /// no transaction is opened.
        /// </summary>
        public void DeleteDeviceHistoricalAlerts()
        {
            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                dbController.ExecuteNonQuery(
                    @"DELETE FROM ""DeviceAlerts""
WHERE ""is_completed"" = 1");
            }
        }

        /// <summary>
        /// Returns every DeviceCounter row whose value_updated equals its device's latest
        /// value_updated. The convertor builds the dictionary keyed by device id. If two rows of
        /// one device share that latest time, both reach the convertor.
        /// </summary>
        public Dictionary<string, DeviceCountersGateway> GetAllCounters()
        {
            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                return dbController.Select<Dictionary<string, DeviceCountersGateway>>(
                    @"SELECT ""dc"".*
FROM ""DeviceCounter"" AS ""dc""
INNER JOIN 
(SELECT ""device_id"", MAX(""value_updated"") AS ""max_time""
FROM ""DeviceCounter""
GROUP BY ""device_id"") AS ""dcc"" ON ""dc"".""device_id"" = ""dcc"".""device_id"" AND ""value_updated"" = ""max_time""",
                    DeviceConvertor.GetAllCountersGateway);
            }
        }

        /// <summary>
        /// Uses the same latest-row selection as GetAllCounters, applied to DeviceToners. It adds
        /// container names from Device and color_mono from DeviceCapability. The inner joins drop
        /// any device that lacks either a Device or a DeviceCapability row.
        /// </summary>
        public Dictionary<string, TonersGateway> GetAllToners()
        {
            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                return dbController.Select<Dictionary<string, TonersGateway>>(
                    @"SELECT 
    ""t"".*
    ,""d"".""toner_container_name_black""
    ,""d"".""toner_container_name_cyan""
    ,""d"".""toner_container_name_magenta""
    ,""d"".""toner_container_name_yellow""
    ,""d"".""toner_container_name_waste""
    ,""dc"".""color_mono""
FROM ""DeviceToners"" AS ""t""
INNER JOIN 
    (SELECT ""device_id"", MAX(""value_updated"") AS ""max_time""
    FROM ""DeviceToners""
    GROUP BY ""device_id"") AS ""dcc"" ON ""t"".""device_id"" = ""dcc"".""device_id"" AND ""value_updated"" = ""max_time""
INNER JOIN ""Device"" AS ""d"" ON ""d"".""device_id"" = ""t"".""device_id""
INNER JOIN ""DeviceCapability"" as ""dc"" ON ""d"".""device_id"" = ""dc"".""device_id""
",
                    DeviceConvertor.GetAllTonersGateway);
            }
        }

        /// <summary>
        /// Returns up to 30 distinct task ids, highest first. A task qualifies when any one of its
        /// operations has the given type and operation_status_id 3.
        /// </summary>
        public IEnumerable<int> GetLatestUnsuccessfullyTasksIds(OperationType operationType)
        {
            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                return dbController.Select<List<int>>(
                    @"SELECT FIRST 30 DISTINCT
""task_id""
FROM ""Operations""
WHERE ""operation_type"" = @type AND ""operation_status_id"" = 3
ORDER BY ""task_id"" DESC",
                    DbParamsHelper.CreateOperationTypeParams(dbController, operationType),
                    DeviceConvertor.GetTaskIds);
            }
        }

        /// <summary>
        /// Errors are logged with the hashed device id and the wsdConnection value, then swallowed.
        /// </summary>
        public void UpdateWsdConnection(string deviceId, WsdConnection wsdConnection)
        {
            try
            {
                using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
                {
                    dbController.ExecuteNonQuery(
                        @"UPDATE ""Device""
                SET ""wsd_connection"" = @wsdConnection
                WHERE ""device_id"" = @deviceId",
                        DbParamsHelper.CreateUpdateUpdateWsdConnectionParams(dbController, deviceId, wsdConnection));
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception,
                    $"UpdateWsdConnection(): deviceId: {LogProtector.Hash(deviceId)}, wsdConnection: {wsdConnection}");
            }
        }

        /// <summary>
        /// Upserts on device_id, so the first call inserts a row and later calls overwrite the five
        /// flags. Errors are logged and swallowed.
        /// </summary>
        public void UpdateNotificationSettings(string deviceId, DeviceNotificationSettings notificationSettings)
        {
            try
            {
                using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
                {
                    dbController.ExecuteNonQuery(
                        @"UPDATE OR INSERT INTO ""DeviceNotificationSettings"" 
                                    (""device_id"", 
                                    ""black_critical"",
                                    ""cyan_critical"",
                                    ""yellow_critical"",
                                    ""magenta_critical"",
                                    ""toner_unknown"")
VALUES(@device_id,@black_critical,@cyan_critical,@yellow_critical,@magenta_critical,@toner_unknown) MATCHING(""device_id"")",
                        DbParamsHelper.CreateUpdateDeviceNotificationSettingsParams(dbController, deviceId,
                            notificationSettings));
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"UpdateWsdConnection(): deviceId: {LogProtector.Hash(deviceId)}");
            }
        }

        /// <summary>
        /// Catches nothing. For an absent row, it returns whatever the convertor yields.
        /// </summary>
        public DeviceNotificationSettings GetNotificationSettings(string deviceId)
        {
            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                return dbController.Select<DeviceNotificationSettings>(@"SELECT *
FROM ""DeviceNotificationSettings""
WHERE ""device_id"" = @deviceId",
                    DbParamsHelper.CreateDeviceIdParams(dbController, deviceId),
                    DeviceConvertor.GetNotificationSettings);
            }
        }

        /// <summary>
        /// Returns all GeneralConsumables rows of one device, as mapped by the convertor. Errors
        /// are not caught.
        /// </summary>
        public IEnumerable<GeneralConsumable> SelectGeneralConsumables(string deviceId)
        {
            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                return dbController.Select<IEnumerable<GeneralConsumable>>(
                    "SELECT * FROM \"GeneralConsumables\" WHERE \"device_id\" = @deviceId",
                    DbParamsHelper.CreateDeviceIdParams(dbController, deviceId),
                    DeviceConvertor.GeneralConsumableFrom);
            }
        }

        /// <summary>
        /// Sets connection passwords by serial number and returns true when at least one row
        /// changed. Each pair runs its own statement with no transaction, so earlier updates stay
        /// if a later one throws. A serial number with no DeviceBaseInfo row makes the subquery
        /// null, which updates nothing.
        /// </summary>
        public bool ImportPasswords(Dictionary<string, string> deviceSerialAndPasswords)
        {
            using (IDbController dbController = DatabaseFactory.CreateController(this.Settings, this.ConnectionString))
            {
                int result = 0;
                foreach (var deviceSerialAndPassword in deviceSerialAndPasswords)
                {
                    // Skips only an entry equal to the default pair, that is, a null key with a
                    // null value. An entry with just one of them null is still sent.
                    if (!deviceSerialAndPassword.Equals(default(KeyValuePair<string, string>)))
                    {
                        var paramets = DbParamsHelper.CreatePasswordForDeviceParameters(dbController, deviceSerialAndPassword);
                        // Sums the affected-row counts. Example: three pairs matching 1, 0 and 1
                        // rows give 2, so the method returns true.
                        result += dbController.ExecuteNonQuery(
          @"UPDATE ""DeviceConnectionParams"" ""dcp""
            SET ""dcp"".""password"" = @password
            WHERE ""dcp"".""device_id"" = (SELECT ""dbi"".""device_id"" FROM ""DeviceBaseInfo"" ""dbi"" WHERE ""dbi"".""serial_number"" = @serial_number);",
          paramets);
                    }

                }

                return result > 0;
            }

        }
    }
}
