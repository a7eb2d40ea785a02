/*
 * Holds the SQL text for device persistence as constants that callers run with parameters named
 * after the @ placeholders. Those names mix camelCase and snake_case and must match the names
 * created in DbParamsHelper exactly. Several queries are built to suit a converter: column order
 * for GetDeviceCount, column names for the others. The counter and toner pruning statements work
 * in pairs through TempIdTable and need a fixed order of execution.
 */
namespace SyreVo.DataAccess.Data.Device
{
    class DeviceQueries
    {
        internal const string UpdateDeviceInfo = @"UPDATE ""Device"" 
                                            SET 
                                                ""registration_type"" = @registrationType,
                                                ""connection_type"" = @connectionType
                                            WHERE ""device_id"" = @deviceId";

        internal const string UpdateConnectionType = @"UPDATE ""Device"" 
                                            SET 
                                                ""connection_type"" = @connectionType,
                                                ""is_monitor_mode_supported"" = @is_monitor_mode_supported
                                            WHERE ""device_id"" = @deviceId";

        /// <summary>
        /// Sets six columns in one statement. Every placeholder must be bound, even when only some
        /// values change.
        /// </summary>
        internal const string UpdateDeviceInfoWithRegStatus =
            @"UPDATE ""Device"" 
                                            SET ""registration_type"" = @registrationType,
                                                ""connection_type"" = @connectionType,
                                                ""registered_to_dordalix"" = @registered_to_dordalix,
                                                ""is_monitor_mode_supported"" = @is_monitor_mode_supported,
                                                ""group_name"" = @group_name,
                                                ""registered_on"" = @registered_on
                                            WHERE ""device_id"" = @deviceId";

        /// <summary>
        /// COUNT ignores NULL, so the IIF counts only rows where the device was discovered after
        /// the task started. The OR in the Operations join accepts a case-insensitive match on the
        /// IP address, on the host name, or on the host name followed by a dot and any suffix. The
        /// two columns must stay in this order for GetDeviceCount.
        /// </summary>
        internal const string GetDiscoveredDevicesCount =
                                    @"SELECT COUNT(*) AS target_device_count, COUNT(IIF(""Device"".""discovered_on""> ""Tasks"".""start_time"", 1, NULL)) AS new_device_count
              FROM ""Device""
              INNER JOIN ""DeviceBaseInfo"" ON ""Device"".""device_id"" = ""DeviceBaseInfo"".""device_id""
              INNER JOIN ""Operations"" ON UPPER(""Operations"".""target"") = UPPER(""DeviceBaseInfo"".""ip_address"") OR UPPER(""Operations"".""target"") = UPPER(""DeviceBaseInfo"".""host_name"") OR UPPER(""Operations"".""target"") LIKE UPPER(""DeviceBaseInfo"".""host_name"") || '.%'
              INNER JOIN ""Tasks"" ON ""Tasks"".""task_id"" = ""Operations"".""task_id""
              WHERE ""Operations"".""task_id"" = @taskId";

        internal const string DeleteDeviceBaseInfo =
                                    @"
              DELETE FROM ""DeviceBaseInfo""
                WHERE ""device_id"" = @deviceId";

        /// <summary>
        /// Returns exactly the columns GetGwDeviceBaseInfo reads by name. There is no ORDER BY, so
        /// which row comes first for a repeated serial number is up to the database.
        /// </summary>
        internal const string GetDeviceBaseInfoLightBySN =
                                     @"
            SELECT ""DeviceBaseInfo"".""device_id""
                  ,""model_name""
                  ,""base_model_name""
                  ,""serial_number""
                  ,""ip_address""
                  ,""description""
                  ,""brand_name""
              FROM ""DeviceBaseInfo""
              LEFT JOIN ""Device"" ON ""Device"".""device_id"" = ""DeviceBaseInfo"".""device_id""
              WHERE ""serial_number"" = @serialNumber";

        /// <summary>
        /// Same shape as the serial-number lookup, keyed on mac_address instead.
        /// </summary>
        internal const string GetDeviceBaseInfoLightByMac =
                                    @"
            SELECT ""DeviceBaseInfo"".""device_id""
                  ,""model_name""
                  ,""base_model_name""
                  ,""serial_number""
                  ,""ip_address""
                  ,""description""
                  ,""brand_name""
              FROM ""DeviceBaseInfo""
              LEFT JOIN ""Device"" ON ""Device"".""device_id"" = ""DeviceBaseInfo"".""device_id""
              WHERE ""mac_address"" = @macAddress";

        internal const string UpdateDeviceDAVersion =
                                    @"
              UPDATE ""Device""
              SET ""device_agent_version"" = @daVersion
              WHERE ""device_id"" = @deviceId";

        /// <summary>
        /// The WHERE clause filters on DeviceProxySetting, so a device with no proxy row returns
        /// nothing.
        /// </summary>
        internal const string GetDeviceProxySettings =
                                    @"SELECT ""host_name"",""user_name"",""password"",""port"",""sp_error"" FROM ""DeviceProxySetting"" LEFT JOIN ""Device"" ON ""Device"".""device_id"" = ""DeviceProxySetting"".""device_id"" WHERE ""DeviceProxySetting"".""device_id"" = @deviceId";

        /// <summary>
        /// UPDATE OR INSERT with MATCHING on device_id updates that device's row if one exists and
        /// inserts it otherwise. A device therefore keeps one proxy row.
        /// </summary>
        internal const string InsertOrUpdateDeviceProxySettings =
                                    @"UPDATE OR INSERT INTO ""DeviceProxySetting""(""device_id"",""host_name"",""user_name"",""password"",""port"")VALUES(@deviceId,@hostName,@userName,@password,@port)MATCHING(""device_id"")";

        internal const string UpdateSinglePointUsage =
            @"UPDATE ""Device""
                SET ""sp_in_use"" = @inUse,
                    ""sp_error"" = @hasError
                WHERE ""device_id"" = @deviceId";

        internal const string DeleteDeviceProxySettings = @"DELETE FROM ""DeviceProxySetting""WHERE ""device_id"" = @deviceId";

        /// <summary>
        /// First step of counter pruning: it stores the highest id per device. It must run before
        /// DeleteOldCounters. For a device with ids 4, 7 and 9, only 9 is kept.
        /// </summary>
        internal const string PutToTempNewestCountersIdList =
                                    @"INSERT INTO ""TempIdTable""
SELECT MAX(""id"")
FROM ""DeviceCounter""
GROUP BY ""device_id""";

        /// <summary>
        /// Deletes every counter row whose id is not in TempIdTable. If run before the table is
        /// filled, the subquery finds nothing and all rows go.
        /// </summary>
        internal const string DeleteOldCounters =
            @"DELETE FROM ""DeviceCounter"" d
WHERE NOT EXISTS
(
    SELECT FIRST 1 1
    FROM ""TempIdTable"" t
    WHERE t.""ID"" = d.""id""
);";

        /// <summary>
        /// Toner counterpart of the counter pruning, using the same TempIdTable. It must precede
        /// DeleteOldToners.
        /// </summary>
        internal const string PutToTempNewestTonersIdList =
            @"INSERT INTO ""TempIdTable""
SELECT MAX(""id"")
FROM ""DeviceToners""
GROUP BY ""device_id""";

        internal const string DeleteOldToners =
            @"DELETE FROM ""DeviceToners"" d
WHERE NOT EXISTS
(
    SELECT FIRST 1 1
    FROM ""TempIdTable"" t
    WHERE t.""ID"" = d.""id""
);";

        /// <summary>
        /// Only alerts marked completed with 1 are removed.
        /// </summary>
        internal const string DeleteDeviceHistoricalAlerts =
                                @"DELETE FROM ""DeviceAlerts""
WHERE ""is_completed"" = 1";

        /// <summary>
        /// Picks each device's rows with the latest value_updated. Two rows sharing that timestamp
        /// both come back, and GetAllCountersGateway keeps the one read last.
        /// </summary>
        internal const string SelectAllDeviceCounters =
                                    @"SELECT ""dc"".*
FROM ""DeviceCounter"" AS ""dc""
INNER JOIN 
(SELECT ""device_id"", MAX(""value_updated"") AS ""max_time""
FROM ""DeviceCounter""
GROUP BY ""device_id"") AS ""dcc"" ON ""dc"".""device_id"" = ""dcc"".""device_id"" AND ""value_updated"" = ""max_time""";

        /// <summary>
        /// The inner joins drop devices that lack a Device or DeviceCapability row. Only the latest
        /// toner rows per device are joined, with container names and color_mono added.
        /// </summary>
        internal const string SelectAllDeviceToners =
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
";

        internal const string SelectLatestUnsuccessfullyTasksIds =
                                    @"SELECT FIRST 30 DISTINCT
""task_id""
FROM ""Operations""
WHERE ""operation_type"" = @type AND ""operation_status_id"" = 3
ORDER BY ""task_id"" DESC";

        internal const string UpdateWsdConnection =
                                    @"UPDATE ""Device""
                SET ""wsd_connection"" = @wsdConnection
                WHERE ""device_id"" = @deviceId";

        /// <summary>
        /// SELECT * suits GetNotificationSettings, which reads columns by name.
        /// </summary>
        internal const string SelectDeviceNotificationSettings =
                                    @"SELECT *
FROM ""DeviceNotificationSettings""
WHERE ""device_id"" = @deviceId";

        /// <summary>
        /// Upsert keyed on device_id. All four thresholds and toner_unknown are overwritten
        /// together.
        /// </summary>
        internal const string UpdateDeviceNotificationSettings =
                                  @"UPDATE OR INSERT INTO ""DeviceNotificationSettings"" 
                                    (""device_id"", 
                                    ""black_critical"",
                                    ""cyan_critical"",
                                    ""yellow_critical"",
                                    ""magenta_critical"",
                                    ""toner_unknown"")
VALUES(@device_id,@black_critical,@cyan_critical,@yellow_critical,@magenta_critical,@toner_unknown) MATCHING(""device_id"")";

        /// <summary>
        /// Clears all three posting results and their times for one device in a single update.
        /// </summary>
        public const string ResetPollingPostingResults =
                                    @"UPDATE ""DeviceBaseInfo""
SET ""post_counter_result""=NULL,
    ""post_counter_result_time""=NULL,
    ""post_consumable_result""=NULL,
    ""post_consumable_result_time""=NULL,
    ""post_alerts_result""=NULL,
    ""post_alerts_result_time""=NULL
WHERE ""device_id""=@deviceId;";

        internal const string SelectGeneralConsumables = @"SELECT * FROM ""GeneralConsumables"" WHERE ""device_id"" = @deviceId";

        /// <summary>
        /// The scalar subquery must find at most one device for the serial number, or the update
        /// fails. If it finds none, no rows change.
        /// </summary>
        internal const string UpdateDevicePasswords = @"UPDATE ""DeviceConnectionParams"" ""dcp""
            SET ""dcp"".""password"" = @password
            WHERE ""dcp"".""device_id"" = (SELECT ""dbi"".""device_id"" FROM ""DeviceBaseInfo"" ""dbi"" WHERE ""dbi"".""serial_number"" = @serial_number);";
    }
}
