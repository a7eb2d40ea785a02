/*
 * Holds the SQL text for reading and updating device registration data. Each property returns a
 * fixed query string keyed on named placeholders such as @device_id, @taskId and @deviceIds.
 * Callers pair each string with a parameter array built in DbParamsHelper, and those parameter
 * names must match these placeholders. The Device table carries the registration state:
 * registered_to_dordalix, registered_on, group_name, and registration_attempt_started_at, which
 * marks an attempt in progress and is set back to NULL when a status is written. Identifiers are
 * double-quoted, so table and column names are matched with exact case.
 */
namespace SyreVo.DataAccess.Data.DeviceRegistration
{
	internal class DeviceRegistrationQueries
	{
		/// <summary>
		/// Starts from DeviceBaseInfo and left-joins the detail tables, so a device lacking
		/// firmware, network, memory or functionality rows still yields one row with NULLs in those
		/// columns. A device_id missing from DeviceBaseInfo yields no row at all.
		/// </summary>
		internal string SelectDeviceRegistrationBaseInfo => 
			@"SELECT ""DeviceBaseInfo"".""device_id""
                    ,""serial_number""
                    ,""model_name""
                    ,""base_model_name""
                    ,""asset_number""
                    ,""host_name""
                    ,""mac_address""
                    ,""description""
                    ,""brand_name""
                    ,""oem_brand_name""
                    ,""sys_location""
                    ,""print_speed""
                    ,""equipment_id""
                    ,""color_mono""
                    ,""support_duplexer""
                    ,""pnp_id""
                    ,""is_tdrs_device""
                    ,""time_zone""
                    ,""display_language""
                    ,""connection_type""
                    ,""wsd_connection""
                    ,""toner_pattern""
                    ,""DeviceFirmware"".*
                    ,""DeviceNetwork"".*
                    ,""DeviceMemory"".*
                    ,""DeviceFunctionality"".*
              FROM ""DeviceBaseInfo""
              LEFT JOIN ""Device"" ON ""DeviceBaseInfo"".""device_id"" = ""Device"".""device_id""
              LEFT JOIN ""DeviceCapability"" ON ""DeviceBaseInfo"".""device_id"" = ""DeviceCapability"".""device_id""
              LEFT JOIN ""DeviceFirmware"" ON ""DeviceBaseInfo"".""device_id"" = ""DeviceFirmware"".""device_id""
              LEFT JOIN ""DeviceNetwork"" ON ""DeviceBaseInfo"".""device_id"" = ""DeviceNetwork"".""device_id""
              LEFT JOIN ""DeviceMemory"" ON ""DeviceBaseInfo"".""device_id"" = ""DeviceMemory"".""device_id""
              LEFT JOIN ""DeviceFunctionality"" ON ""DeviceBaseInfo"".""device_id"" = ""DeviceFunctionality"".""device_id""
              WHERE ""DeviceBaseInfo"".""device_id"" = @device_id;";

		/// <summary>
		/// Returns every WiFi client row for the device; a device with none yields an empty set
		/// rather than an error.
		/// </summary>
		internal string SelectDeviceWifiClients =>
			@"SELECT *
              FROM ""DeviceWiFiClient""
              WHERE ""device_id"" = @device_id;";

		internal string SelectDeviceOptionUnits =>
			@"SELECT *
              FROM ""DeviceOptionUnit""
              WHERE ""device_id"" = @device_id;";

		/// <summary>
		/// Only the newest DeviceToners row is kept: rows are sorted by added_time descending and
		/// FIRST(1) takes the top one, so older capacity snapshots are ignored. The inner join
		/// means a device with no toner rows returns nothing, not a row of NULLs.
		/// </summary>
		internal string SelectDeviceToners =>
			@"SELECT FIRST(1) ""t"".""max_capacity_black""
                  ,""t"".""max_capacity_cyan""
                  ,""t"".""max_capacity_magenta""
                  ,""t"".""max_capacity_yellow""
                  ,""t"".""toner_index_black""
                  ,""t"".""toner_index_cyan""
                  ,""t"".""toner_index_yellow""
                  ,""t"".""toner_index_magenta""
                  ,""d"".""toner_container_name_black""
                  ,""d"".""toner_container_name_cyan""
                  ,""d"".""toner_container_name_magenta""
                  ,""d"".""toner_container_name_yellow""
                  ,""d"".""toner_container_name_waste""
              FROM ""Device"" AS ""d""
              INNER JOIN ""DeviceToners"" AS ""t"" ON ""d"".""device_id"" = ""t"".""device_id""
              WHERE ""d"".""device_id"" = @device_id
              ORDER BY ""t"".""added_time"" DESC";

		internal string SelectDevicePolicyManagerFunctions =>
			@"SELECT *
              FROM ""PolicyManagerFunction""
              WHERE ""device_id"" = @device_id;";

		internal string SelectDeviceEmulationInfoMsSql =>
			@"SELECT *
              FROM ""DeviceEmulationInfo""
              WHERE ""device_id"" = @device_id;";

		internal string SelectDeviceOptionSerialNumbers =>
			@"SELECT *
              FROM ""OptionSerialNumber""
              WHERE ""device_id"" = @device_id;";

		internal string SelectDeviceRemoteMaintenanceFeatures =>
			@"SELECT *
              FROM ""RemoteMaintenanceFeature""
              WHERE ""device_id"" = @device_id;";

		internal string SelectDeviceUsbDevices =>
			@"SELECT *
              FROM ""UsbDevice""
              WHERE ""device_id"" = @device_id;";

		internal string SelectDeviceDefaultUnits =>
			@"SELECT *
              FROM ""DeviceDefaultUnit""
              WHERE ""device_id"" = @device_id;";

		/// <summary>
		/// Counts registered devices that a task's operations reach. An operation matches a device
		/// when target_type is 0 and the target equals device_id. When target_type is 1, it matches
		/// if the target equals ip_address, equals host_name ignoring case, or is host_name
		/// followed by a dot and more text; for example, target PRN01.office.local matches host
		/// prn01. Devices whose registered_on is later than the task's start_time are also counted
		/// as newly registered.
		/// </summary>
		internal string SelectNewlyRegisteredDevicesByTask =>
			@"SELECT COUNT(*) as ""registered_devices"", COUNT(IIF(""Device"".""registered_on"" > ""Tasks"".""start_time"", 1, NULL)) as ""newly_registered_devices""
              FROM ""Device""
              INNER JOIN ""DeviceBaseInfo"" ON ""Device"".""device_id"" = ""DeviceBaseInfo"".""device_id""
              INNER JOIN ""Operations"" ON (""target_type"" = 0 AND ""Operations"".""target"" = ""Device"".""device_id"") OR (""target_type"" = 1 AND ""Operations"".""target"" = ""DeviceBaseInfo"".""ip_address"") OR (""target_type"" = 1 AND UPPER(""Operations"".""target"") = UPPER(""DeviceBaseInfo"".""host_name"")) OR (""target_type"" = 1 AND UPPER(""Operations"".""target"") LIKE UPPER(""DeviceBaseInfo"".""host_name"") || '.%')
              INNER JOIN ""Tasks"" ON ""Tasks"".""task_id"" = ""Operations"".""task_id""
              WHERE ""Operations"".""task_id"" = @taskId AND ""Device"".""registered_to_dordalix"" = 1;";

		internal string SelectPreviouslyRegisteredDevices =>
			@"SELECT COUNT(*)
              FROM ""Device""
              WHERE ""registered_to_dordalix"" = 1 AND ""registered_on"" < 
                  (
                      SELECT ""start_time""
                      FROM ""Tasks""
                      WHERE ""task_id"" = @taskId
                  );";

		internal string SelectDeviceRegistrationStatus =>
			@"SELECT ""device_id""
                    ,""registered_to_dordalix""
                    ,""registration_type""
              FROM ""Device""
              WHERE ""device_id"" = @device_id;";

		internal string SelectRegistrationStatuses =>
			@"SELECT ""device_id""
                    ,""registered_to_dordalix""
                    ,""registration_type""
              FROM ""Device""
              WHERE ""device_id"" IN (@deviceIds)";

		internal string SelectDevicesAgentVersions =>
			@"SELECT ""device_id"", ""device_agent_version""
              FROM ""Device""
              WHERE ""device_id"" IN (@deviceIds)";

		internal string SelectDeviceRegistationInfo =>
			@"SELECT ""device_id""
                    ,""group_name""
                    ,""registered_on""
                    ,""brand_name""
                    ,""connection_type""
              FROM ""Device""
              WHERE ""device_id"" = @device_id;";

		internal string UpdateDeviceRegistrationStatusForTheFirstTime => 
			@"UPDATE ""Device""
              SET ""registered_to_dordalix"" = @registered_to_dordalix
                 ,""registered_on"" = @registration_date
                 ,""group_name"" = @group_name
                 ,""registration_attempt_started_at"" = NULL
              WHERE ""device_id"" = @device_id;";

		/// <summary>
		/// Same as the first-time update but leaves registered_on untouched, so an existing
		/// registration date is kept.
		/// </summary>
		internal string UpdateDeviceRegistrationStatus =>
			@"UPDATE ""Device""
              SET ""registered_to_dordalix"" = @registered_to_dordalix
                 ,""group_name"" = @group_name
                 ,""registration_attempt_started_at"" = NULL
              WHERE ""device_id"" = @device_id;";

		internal string SelectCountOfRegisteredAndUnderRegistrationDevices =>
			@"SELECT COUNT(IIF(""Device"".""registered_to_dordalix"" = 1, 1, NULL)) as ""registered_devices"", COUNT(IIF(""Device"".""registered_to_dordalix"" = 0, 1, NULL)) as ""devices_under_registration""
              FROM ""Device""              
              WHERE ""registered_to_dordalix"" = 1 OR (""registered_to_dordalix"" = 0 AND ""registration_attempt_started_at"" > @registration_time_valid_bound);";

		/// <summary>
		/// Marks a registration attempt as in progress by storing its start time.
		/// DeleteDeviceUnderRegistrationMark and both status updates set the mark back to NULL.
		/// </summary>
		internal string MarkDeviceUnderRegistration =>
			@"UPDATE ""Device""
              SET ""registration_attempt_started_at"" = @registration_attempt_started_at
              WHERE ""device_id"" = @device_id;";

		internal string DeleteDeviceUnderRegistrationMark =>
			@"UPDATE ""Device""
              SET ""registration_attempt_started_at"" = NULL
              WHERE ""device_id"" = @device_id;";

		internal string SelectAuthenticationTokens =>
			@"SELECT ""access_token"", ""refresh_token""
              FROM ""Device""
              WHERE ""device_id"" = @device_id;";

		internal string UpdateAuthenticationTokens =>
			@"UPDATE ""Device""
              SET ""access_token"" = @access_token
                 ,""refresh_token"" = @refresh_token
              WHERE ""device_id"" = @device_id;";

		internal string SelectDeviceAgentVersion =>
			@"SELECT ""device_agent_version"", ""is_monitor_mode_supported""
              FROM ""Device""
              WHERE ""device_id"" = @device_id;";

		internal string UpdateDeviceRegistrationError =>
			@"UPDATE ""Device""
              SET ""registration_error"" = @registration_error
              WHERE ""device_id"" = @device_id;";
	}
}
