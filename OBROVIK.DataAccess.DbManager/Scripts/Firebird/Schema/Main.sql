/* Gateway database schema (Firebird 3, dialect 3). DDL only: CreateDatabase runs it in one transaction; rows go in Defaults.sql. */

CREATE TABLE "Version" (
    "version_id" INTEGER NOT NULL PRIMARY KEY,
    "version_number" INTEGER NOT NULL
);

/* Devices */

CREATE TABLE "DeviceBaseInfo" (
    "device_id" VARCHAR(100) NOT NULL PRIMARY KEY,
    "model_name" VARCHAR(255),
    "base_model_name" VARCHAR(255),
    "serial_number" VARCHAR(255),
    "ip_address" VARCHAR(255) DEFAULT '' NOT NULL,
    "sortable_ip" VARCHAR(255),
    "host_name" VARCHAR(255),
    "description" VARCHAR(1024),
    "asset_number" VARCHAR(255),
    "sys_location" VARCHAR(255),
    "equipment_id" VARCHAR(255),
    "time_zone" VARCHAR(255),
    "display_language" VARCHAR(255),
    "post_counter_result" SMALLINT,
    "post_counter_result_time" TIMESTAMP,
    "post_consumable_result" SMALLINT,
    "post_consumable_result_time" TIMESTAMP,
    "post_alerts_result" SMALLINT,
    "post_alerts_result_time" TIMESTAMP
);

CREATE TABLE "Device" (
    "device_id" VARCHAR(100) NOT NULL PRIMARY KEY,
    "status" INTEGER DEFAULT 0 NOT NULL,
    "brand_name" VARCHAR(255),
    "oem_brand_name" VARCHAR(255),
    "mac_address" VARCHAR(255),
    "group_name" VARCHAR(255),
    "registered_to_dordalix" SMALLINT DEFAULT 0 NOT NULL,
    "registered_on" TIMESTAMP,
    "discovered_on" TIMESTAMP,
    "registration_type" INTEGER DEFAULT 0 NOT NULL,
    "connection_type" INTEGER DEFAULT 0 NOT NULL,
    "is_local_device_agent" SMALLINT DEFAULT 0 NOT NULL,
    "device_agent_version" INTEGER DEFAULT 0 NOT NULL,
    "is_monitor_mode_supported" SMALLINT DEFAULT 0 NOT NULL,
    "sp_in_use" SMALLINT DEFAULT 0 NOT NULL,
    "sp_error" SMALLINT,
    "wsd_connection" SMALLINT,
    "registration_error" INTEGER,
    "registration_attempt_started_at" TIMESTAMP,
    "access_token" BLOB SUB_TYPE TEXT,
    "refresh_token" BLOB SUB_TYPE TEXT,
    "toner_container_name_black" VARCHAR(255),
    "toner_container_name_cyan" VARCHAR(255),
    "toner_container_name_magenta" VARCHAR(255),
    "toner_container_name_yellow" VARCHAR(255),
    "toner_container_name_waste" VARCHAR(255),
    "gw_counter_polling_count" INTEGER DEFAULT 0 NOT NULL,
    "gw_consumable_polling_count" INTEGER DEFAULT 0 NOT NULL,
    "gw_alert_polling_count" INTEGER DEFAULT 0 NOT NULL
);

CREATE TABLE "DeviceConnectionParams" (
    "device_id" VARCHAR(100) NOT NULL PRIMARY KEY,
    "use_snmpv1_v2" SMALLINT DEFAULT 0 NOT NULL,
    "use_snmpv3" SMALLINT DEFAULT 0 NOT NULL,
    "is_use_ssl" SMALLINT DEFAULT 0 NOT NULL,
    "password" VARCHAR(1024),
    "tcp_port" INTEGER DEFAULT 9100 NOT NULL,
    "snmp_timeout" INTEGER DEFAULT 5 NOT NULL,
    "snmp_retries" INTEGER DEFAULT 1 NOT NULL,
    "authentication_type" INTEGER DEFAULT 0 NOT NULL,
    "login_user_name" VARCHAR(255),
    "command_center_password" VARCHAR(1024),
    "read_community" VARCHAR(64),
    "write_community" VARCHAR(64),
    "snmpv3_user_name" VARCHAR(64),
    "snmpv3_password" VARCHAR(1024),
    "snmpv3_context_name" VARCHAR(255),
    "snmpv3_authentication" SMALLINT DEFAULT 0 NOT NULL,
    "snmpv3_authentication_method" INTEGER DEFAULT 0 NOT NULL,
    "snmpv3_encryption" SMALLINT DEFAULT 0 NOT NULL,
    "snmpv3_encryption_type" INTEGER DEFAULT 0 NOT NULL
);

CREATE TABLE "DeviceCapability" (
    "device_id" VARCHAR(100) NOT NULL PRIMARY KEY,
    "color_mono" SMALLINT,
    "support_duplexer" SMALLINT,
    "print_speed" INTEGER,
    "pnp_id" VARCHAR(255),
    "is_tdrs_device" SMALLINT,
    "toner_pattern" INTEGER DEFAULT 0 NOT NULL
);

CREATE TABLE "DeviceFunctionality" (
    "device_id" VARCHAR(100) NOT NULL PRIMARY KEY,
    "hypas_api_version" VARCHAR(255),
    "hypas_max_apps" INTEGER,
    "hypas_max_apps_for_mobile" INTEGER,
    "fiery_name" VARCHAR(255),
    "fiery_absolute_name" VARCHAR(255)
);

CREATE TABLE "DeviceFirmware" (
    "device_id" VARCHAR(100) NOT NULL PRIMARY KEY,
    "browser_firmware" VARCHAR(255),
    "engine_firmware" VARCHAR(255),
    "enhancement_package" VARCHAR(255),
    "fax_firmware_port1" VARCHAR(255),
    "fax_firmware_port2" VARCHAR(255),
    "hypas_emd_firmware" VARCHAR(255),
    "nic_firmware" VARCHAR(255),
    "panel_firmware" VARCHAR(255),
    "scanner_firmware" VARCHAR(255),
    "system_firmware" VARCHAR(255),
    "color1_firmware" VARCHAR(255),
    "color2_firmware" VARCHAR(255),
    "fax_system_firmware" VARCHAR(255),
    "motor_firmware" VARCHAR(255),
    "highvolt_firmware" VARCHAR(255),
    "mailbox3000_firmware" VARCHAR(255),
    "finisher1000_firmware" VARCHAR(255),
    "finisher3000_mainframe_firmware" VARCHAR(255),
    "feeder3000_firmware" VARCHAR(255),
    "sleep_firmware" VARCHAR(255),
    "panel_optional_language_fw" VARCHAR(255),
    "optional_languages_firmware" VARCHAR(255),
    "panel_dictionary_firmware" VARCHAR(255),
    "feeder500_firmware" VARCHAR(255),
    "finisher3000_middle_firmware" VARCHAR(255),
    "color_table1_for_copy_firmware" VARCHAR(255),
    "color_table2_for_copy_firmware" VARCHAR(255),
    "solution_firmware" VARCHAR(255),
    "document_processor_firmware" VARCHAR(255),
    "duplex_document_processor" VARCHAR(255),
    "feeder500_ex_firmware" VARCHAR(255),
    "subpanel_firmware" VARCHAR(255),
    "ocr_firmware" VARCHAR(255),
    "ecm_firmware" VARCHAR(255),
    "finisher300_inner_firmware" VARCHAR(255),
    "feeder_common_firmware" VARCHAR(255),
    "finisher10003000_main_firmware" VARCHAR(255),
    "optional_cassette2_firmware" VARCHAR(255),
    "optional_cassette3_firmware" VARCHAR(255),
    "optional_cassette4_firmware" VARCHAR(255),
    "product_line_platform" VARCHAR(255),
    "extension_service_platform" VARCHAR(255),
    "common_basic_app" VARCHAR(255),
    "system_setting_app" VARCHAR(255),
    "maintenance_app" VARCHAR(255),
    "copy_app" VARCHAR(255),
    "print_app" VARCHAR(255),
    "send_app" VARCHAR(255),
    "box_app" VARCHAR(255),
    "fax_app" VARCHAR(255),
    "web_page_app" VARCHAR(255),
    "auth_app" VARCHAR(255),
    "panel_control_system_app" VARCHAR(255),
    "service_cooperation_app" VARCHAR(255),
    "package_version_info" VARCHAR(1024),
    "firmware_fromtable" VARCHAR(1024),
    "firmware_details_fromtable" BLOB SUB_TYPE TEXT
);

CREATE TABLE "DeviceNetwork" (
    "device_id" VARCHAR(100) NOT NULL PRIMARY KEY,
    "ethernet_mode" INTEGER,
    "ipv4_is_used" SMALLINT,
    "ipv4_dhcp" SMALLINT,
    "ipv4_auto_ip" SMALLINT,
    "ipv4_ip_address" VARCHAR(255),
    "ipv4_subnet_mask" VARCHAR(255),
    "ipv4_default_gateway" VARCHAR(255),
    "ipv4_domain_name" VARCHAR(255),
    "ipv4_primary_dns" VARCHAR(255),
    "ipv4_secondary_dns" VARCHAR(255),
    "ipv6_is_used" SMALLINT,
    "ipv6_ra" SMALLINT,
    "ipv6_dhcp" SMALLINT,
    "ipv6_manual_ip" VARCHAR(255),
    "ipv6_manual_ip_pref_length" INTEGER,
    "ipv6_linklocal_ip" VARCHAR(255),
    "ipv6_stateless_ip" VARCHAR(2048),
    "ipv6_stateless_ip_pref_length" VARCHAR(1024),
    "ipv6_stateful_ip" VARCHAR(255),
    "ipv6_stateful_ip_pref_length" INTEGER,
    "ipv6_default_gateway" VARCHAR(255),
    "ipv6_domain_name" VARCHAR(255),
    "ipv6_primary_dns" VARCHAR(255),
    "ipv6_secondary_dns" VARCHAR(255),
    "interface_type" SMALLINT,
    "wireless_mode" SMALLINT,
    "wireless_connection_status" SMALLINT,
    "wireless_ssid" VARCHAR(255),
    "wireless_security" INTEGER,
    "wireless_channel" INTEGER,
    "wireless_rssi" VARCHAR(255),
    "wifi_mode" SMALLINT,
    "wifi_device_name" VARCHAR(255),
    "wifi_ssid" VARCHAR(255),
    "wifi_security" INTEGER,
    "wifi_pre_shared_key" VARCHAR(255),
    "wifi_channel" INTEGER
);

CREATE TABLE "DeviceMemory" (
    "device_id" VARCHAR(100) NOT NULL PRIMARY KEY,
    "total_memory" INTEGER,
    "total_memory_used_size" INTEGER,
    "total_memory_write_protect" SMALLINT,
    "ram_disk_capacity" INTEGER,
    "ram_disk_used_size" INTEGER,
    "ram_disk_write_protect" SMALLINT,
    "hdd_capacity" INTEGER,
    "hdd_used_size" INTEGER,
    "hdd_write_protect" SMALLINT,
    "memory_card_capacity" INTEGER,
    "memory_card_used_size" INTEGER,
    "memory_card_write_protect" SMALLINT,
    "usb_capacity" INTEGER,
    "usb_used_size" INTEGER,
    "usb_write_protect" SMALLINT,
    "sd_card_capacity" INTEGER,
    "sd_card_used_size" INTEGER,
    "sd_card_write_protect" SMALLINT,
    "ssd_capacity" INTEGER,
    "ssd_used_size" INTEGER,
    "ssd_write_protect" SMALLINT
);

CREATE TABLE "DeviceWiFiClient" (
    "device_id" VARCHAR(100) NOT NULL,
    "mac_address" VARCHAR(255) NOT NULL,
    "wifi_device_name" VARCHAR(255)
);

CREATE TABLE "DeviceOptionUnit" (
    "device_id" VARCHAR(100) NOT NULL,
    "type" INTEGER,
    "unit_name" VARCHAR(255) NOT NULL,
    "unit_category" VARCHAR(255) NOT NULL,
    "max_capacity" INTEGER
);

CREATE TABLE "PolicyManagerFunction" (
    "device_id" VARCHAR(100) NOT NULL,
    "function_type" INTEGER
);

CREATE TABLE "DeviceEmulationInfo" (
    "device_id" VARCHAR(100) NOT NULL,
    "name" VARCHAR(255) NOT NULL,
    "emulation_number" INTEGER
);

CREATE TABLE "OptionSerialNumber" (
    "device_id" VARCHAR(100) NOT NULL,
    "type" INTEGER,
    "serial_number" VARCHAR(255) NOT NULL
);

CREATE TABLE "RemoteMaintenanceFeature" (
    "device_id" VARCHAR(100) NOT NULL,
    "feature_type" INTEGER
);

CREATE TABLE "UsbDevice" (
    "device_id" VARCHAR(100) NOT NULL,
    "usb_device_type" INTEGER
);

CREATE TABLE "DeviceDefaultUnit" (
    "device_id" VARCHAR(100) NOT NULL,
    "unit_type" INTEGER NOT NULL,
    "serial_number" VARCHAR(255) NOT NULL
);

CREATE TABLE "GeneralConsumables" (
    "device_id" VARCHAR(100) NOT NULL,
    "colorant" INTEGER,
    "type" INTEGER NOT NULL,
    "level" INTEGER NOT NULL,
    "max_capacity" INTEGER NOT NULL,
    "name" VARCHAR(255) NOT NULL
);

CREATE TABLE "DeviceProxySetting" (
    "device_id" VARCHAR(100) NOT NULL PRIMARY KEY,
    "host_name" VARCHAR(255),
    "user_name" VARCHAR(255),
    "password" VARCHAR(1024),
    "port" INTEGER
);

CREATE TABLE "DeviceNotificationSettings" (
    "device_id" VARCHAR(100) NOT NULL PRIMARY KEY,
    "black_critical" INTEGER,
    "cyan_critical" INTEGER,
    "yellow_critical" INTEGER,
    "magenta_critical" INTEGER,
    "toner_unknown" SMALLINT DEFAULT 0 NOT NULL
);

/* Device history */

CREATE TABLE "DeviceCounter" (
    "id" INTEGER GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "device_id" VARCHAR(100) NOT NULL,
    "value_updated" TIMESTAMP,
    "total_total" BIGINT,
    "life_count_total" BIGINT,
    "color_life_count_total" BIGINT,
    "copier_full_color" BIGINT,
    "copier_single_color" BIGINT,
    "copier_black_and_white" BIGINT,
    "copier_sum" BIGINT,
    "copier_two_color" BIGINT,
    "copier_total_scaned" BIGINT,
    "printer_full_color" BIGINT,
    "printer_black_and_white" BIGINT,
    "printer_single_color" BIGINT,
    "printer_sum" BIGINT,
    "printer_two_color" BIGINT,
    "fax_black_and_white" BIGINT,
    "fax_sum" BIGINT,
    "fax_total" BIGINT,
    "fax_total_scaned" BIGINT,
    "other_total_scaned" BIGINT,
    "duplex_one_sided" BIGINT,
    "duplex_two_sided" BIGINT,
    "duplex_total" BIGINT,
    "duplex_large" BIGINT,
    "duplex_double_click" BIGINT,
    "one_in_one_total" BIGINT,
    "two_in_one_total" BIGINT,
    "four_in_one_total" BIGINT,
    "a3_full_color" BIGINT,
    "a3_black_and_white" BIGINT,
    "a3_single_color" BIGINT,
    "a3_full_color_high" BIGINT,
    "a3_full_color_middle" BIGINT,
    "a3_full_color_low" BIGINT,
    "b4_full_color" BIGINT,
    "b4_black_and_white" BIGINT,
    "b4_single_color" BIGINT,
    "b4_full_color_high" BIGINT,
    "b4_full_color_middle" BIGINT,
    "b4_full_color_low" BIGINT,
    "a4_full_color" BIGINT,
    "a4_black_and_white" BIGINT,
    "a4_single_color" BIGINT,
    "a4_full_color_high" BIGINT,
    "a4_full_color_middle" BIGINT,
    "a4_full_color_low" BIGINT,
    "b5_full_color" BIGINT,
    "b5_black_and_white" BIGINT,
    "b5_single_color" BIGINT,
    "b5_full_color_high" BIGINT,
    "b5_full_color_middle" BIGINT,
    "b5_full_color_low" BIGINT,
    "a5_full_color" BIGINT,
    "a5_black_and_white" BIGINT,
    "a5_single_color" BIGINT,
    "a5_full_color_high" BIGINT,
    "a5_full_color_middle" BIGINT,
    "a5_full_color_low" BIGINT,
    "folio_full_color" BIGINT,
    "folio_black_and_white" BIGINT,
    "folio_single_color" BIGINT,
    "folio_full_color_high" BIGINT,
    "folio_full_color_middle" BIGINT,
    "folio_full_color_low" BIGINT,
    "ledger_full_color" BIGINT,
    "ledger_black_and_white" BIGINT,
    "ledger_single_color" BIGINT,
    "ledger_full_color_high" BIGINT,
    "ledger_full_color_middle" BIGINT,
    "ledger_full_color_low" BIGINT,
    "legal_full_color" BIGINT,
    "legal_black_and_white" BIGINT,
    "legal_single_color" BIGINT,
    "legal_full_color_high" BIGINT,
    "legal_full_color_middle" BIGINT,
    "legal_full_color_low" BIGINT,
    "letter_full_color" BIGINT,
    "letter_black_and_white" BIGINT,
    "letter_single_color" BIGINT,
    "letter_full_color_high" BIGINT,
    "letter_full_color_middle" BIGINT,
    "letter_full_color_low" BIGINT,
    "statement_full_color" BIGINT,
    "statement_black_and_white" BIGINT,
    "statement_single_color" BIGINT,
    "statement_full_color_high" BIGINT,
    "statement_full_color_middle" BIGINT,
    "statement_full_color_low" BIGINT,
    "other1_full_color" BIGINT,
    "other1_black_and_white" BIGINT,
    "other1_single_color" BIGINT,
    "other1_full_color_high" BIGINT,
    "other1_full_color_middle" BIGINT,
    "other1_full_color_low" BIGINT,
    "other2_full_color" BIGINT,
    "other2_black_and_white" BIGINT,
    "other2_single_color" BIGINT,
    "other2_full_color_high" BIGINT,
    "other2_full_color_middle" BIGINT,
    "other2_full_color_low" BIGINT,
    "banner1_full_color" BIGINT,
    "banner1_black_and_white" BIGINT,
    "banner1_single_color" BIGINT,
    "banner1_full_color_high" BIGINT,
    "banner1_full_color_middle" BIGINT,
    "banner1_full_color_low" BIGINT,
    "banner2_full_color" BIGINT,
    "banner2_black_and_white" BIGINT,
    "banner2_single_color" BIGINT,
    "banner2_full_color_high" BIGINT,
    "banner2_full_color_middle" BIGINT,
    "banner2_full_color_low" BIGINT,
    "copier_full_color_high" BIGINT,
    "copier_full_color_middle" BIGINT,
    "copier_full_color_low" BIGINT,
    "printer_full_color_high" BIGINT,
    "printer_full_color_middle" BIGINT,
    "printer_full_color_low" BIGINT,
    "scanned_copier_black_and_white" BIGINT,
    "scanned_copier_sum" BIGINT,
    "scanned_fax_black_and_white" BIGINT,
    "scanned_fax_sum" BIGINT,
    "scanned_email_total" BIGINT,
    "scanned_email_black_and_white" BIGINT,
    "scanned_email_sum" BIGINT,
    "scanned_net_total" BIGINT,
    "scanned_net_black_and_white" BIGINT,
    "scanned_net_sum" BIGINT,
    "scanned_total_black_and_white" BIGINT,
    "scanned_total_sum" BIGINT,
    "total_scanned_pages_result" BIGINT,
    "total_copier_pages_result" BIGINT,
    "total_printed_pages_result" BIGINT,
    "total_black_white_result" BIGINT,
    "total_sum" BIGINT,
    "total_full_color_result" BIGINT,
    "total_two_color" BIGINT,
    "total_single_color_result" BIGINT,
    "large_total" BIGINT,
    "large_black_and_white" BIGINT,
    "large_sum" BIGINT,
    "large_full_color" BIGINT,
    "large_two_color" BIGINT,
    "large_single_color" BIGINT,
    "other_total" BIGINT,
    "other_black_and_white" BIGINT,
    "other_sum" BIGINT,
    "other_full_color" BIGINT,
    "other_two_color" BIGINT,
    "other_single_color" BIGINT,
    "other_double_click_total" BIGINT,
    "other_double_click_sum" BIGINT,
    "other_double_click_full_color" BIGINT,
    "other_double_click_two_color" BIGINT,
    "other_double_click_single_color" BIGINT,
    "other_develop_total" BIGINT,
    "other_develop_black_and_white" BIGINT,
    "other_develop_sum" BIGINT,
    "usage_print_total" BIGINT,
    "usage_print_black_and_white" BIGINT,
    "usage_print_sum" BIGINT,
    "usage_print_full_color" BIGINT,
    "usage_print_two_color" BIGINT,
    "usage_print_single_color" BIGINT,
    "usage_scan_total" BIGINT,
    "usage_scan_black_and_white" BIGINT,
    "usage_scan_sum" BIGINT,
    "total_low" BIGINT,
    "total_middle" BIGINT,
    "total_high" BIGINT,
    "usage_professional_total" BIGINT,
    "usage_professional_accent_total" BIGINT,
    "usage_office_total" BIGINT,
    "usage_office_accent_total" BIGINT,
    "other_staple_total" BIGINT,
    "other_configuration_total" BIGINT,
    "other_linear_feet_total" BIGINT,
    "other_fax_send_total" BIGINT,
    "other_fax_receive_total" BIGINT
);

CREATE TABLE "DeviceToners" (
    "id" INTEGER GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "device_id" VARCHAR(100) NOT NULL,
    "value_updated" TIMESTAMP,
    "added_time" TIMESTAMP,
    "max_capacity_black" INTEGER,
    "max_capacity_cyan" INTEGER,
    "max_capacity_magenta" INTEGER,
    "max_capacity_yellow" INTEGER,
    "toner_index_black" SMALLINT,
    "toner_index_cyan" SMALLINT,
    "toner_index_magenta" SMALLINT,
    "toner_index_yellow" SMALLINT,
    "black" INTEGER,
    "cyan" INTEGER,
    "magenta" INTEGER,
    "yellow" INTEGER,
    "waste" INTEGER,
    "period_start_date" BIGINT,
    "period_end_date" BIGINT,
    "copy_black_color_avg" BIGINT,
    "copy_black_color_usage" BIGINT,
    "copy_black_monochrome_avg" BIGINT,
    "copy_black_monochrome_usage" BIGINT,
    "copy_black_total_avg" BIGINT,
    "copy_black_total_usage" BIGINT,
    "copy_cyan_avg" BIGINT,
    "copy_cyan_usage" BIGINT,
    "copy_magenta_avg" BIGINT,
    "copy_magenta_usage" BIGINT,
    "copy_yellow_avg" BIGINT,
    "copy_yellow_usage" BIGINT,
    "fax_black_color_avg" BIGINT,
    "fax_black_color_usage" BIGINT,
    "fax_black_monochrome_avg" BIGINT,
    "fax_black_monochrome_usage" BIGINT,
    "fax_black_total_avg" BIGINT,
    "fax_black_total_usage" BIGINT,
    "fax_cyan_avg" BIGINT,
    "fax_cyan_usage" BIGINT,
    "fax_magenta_avg" BIGINT,
    "fax_magenta_usage" BIGINT,
    "fax_yellow_avg" BIGINT,
    "fax_yellow_usage" BIGINT,
    "printer_black_color_avg" BIGINT,
    "printer_black_color_usage" BIGINT,
    "printer_black_monochrome_avg" BIGINT,
    "printer_black_monochrome_usage" BIGINT,
    "printer_black_total_avg" BIGINT,
    "printer_black_total_usage" BIGINT,
    "printer_cyan_avg" BIGINT,
    "printer_cyan_usage" BIGINT,
    "printer_magenta_avg" BIGINT,
    "printer_magenta_usage" BIGINT,
    "printer_yellow_avg" BIGINT,
    "printer_yellow_usage" BIGINT,
    "total_black_color_avg" BIGINT,
    "total_black_color_usage" BIGINT,
    "total_black_monochrome_avg" BIGINT,
    "total_black_monochrome_usage" BIGINT,
    "total_black_total_avg" BIGINT,
    "total_black_total_usage" BIGINT,
    "total_cyan_avg" BIGINT,
    "total_cyan_usage" BIGINT,
    "total_magenta_avg" BIGINT,
    "total_magenta_usage" BIGINT,
    "total_yellow_avg" BIGINT,
    "total_yellow_usage" BIGINT
);

CREATE TABLE "DeviceAlerts" (
    "id" INTEGER GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "device_id" VARCHAR(100) NOT NULL,
    "is_completed" SMALLINT DEFAULT 0 NOT NULL,
    "severity_level" INTEGER,
    "alert_group" INTEGER,
    "group_index" INTEGER,
    "location" INTEGER,
    "training_level" INTEGER,
    "code" INTEGER,
    "code_decoded" INTEGER,
    "description" VARCHAR(1024),
    "receive_time" TIMESTAMP,
    "completed_time" TIMESTAMP,
    "total_total" BIGINT,
    "life_count_total" BIGINT,
    "color_life_count_total" BIGINT
);

CREATE TABLE "DeviceOptionalFunction" (
    "device_id" VARCHAR(100) NOT NULL,
    "function_type" INTEGER NOT NULL,
    "status" SMALLINT DEFAULT 0 NOT NULL
);

CREATE TABLE "DeviceHyPASApplication" (
    "device_id" VARCHAR(100) NOT NULL,
    "app_id" VARCHAR(255),
    "name" VARCHAR(255),
    "version" VARCHAR(255),
    "manufacturer" VARCHAR(255),
    "status" SMALLINT DEFAULT 0 NOT NULL,
    "program_type" INTEGER DEFAULT 0 NOT NULL,
    "is_activation_key_required" SMALLINT,
    "trial_license_can_be_enabled" SMALLINT,
    "license_date" TIMESTAMP,
    "trial_expiration_date" TIMESTAMP,
    "remaining_trial_counts" INTEGER,
    "license_type" INTEGER,
    "state_type" INTEGER,
    "category" VARCHAR(255)
);

CREATE GLOBAL TEMPORARY TABLE "TempIdTable" (
    "ID" INTEGER
) ON COMMIT DELETE ROWS;

CREATE INDEX "IX_DeviceCounter_device" ON "DeviceCounter" ("device_id");
CREATE INDEX "IX_DeviceToners_device" ON "DeviceToners" ("device_id");
CREATE INDEX "IX_DeviceAlerts_device" ON "DeviceAlerts" ("device_id");

/* Tasks */

CREATE TABLE "Tasks" (
    "task_id" INTEGER GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "task_name" VARCHAR(255) NOT NULL,
    "task_type" INTEGER NOT NULL,
    "status_id" INTEGER,
    "create_time" TIMESTAMP NOT NULL,
    "start_time" TIMESTAMP,
    "finish_time" TIMESTAMP,
    "scheduled_time" TIMESTAMP,
    "created_by" VARCHAR(255),
    "taskJsonDefinition" BLOB SUB_TYPE TEXT NOT NULL,
    "isPersistent" SMALLINT DEFAULT 0 NOT NULL,
    "isEnable" SMALLINT DEFAULT 1 NOT NULL,
    "send_notification" SMALLINT DEFAULT 0 NOT NULL,
    "task_description" VARCHAR(1024),
    "retryCheck" INTEGER DEFAULT 0
);

CREATE TABLE "Operations" (
    "operation_id" INTEGER GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "task_id" INTEGER NOT NULL,
    "target" VARCHAR(255),
    "target_type" SMALLINT DEFAULT 0 NOT NULL,
    "operation_type" INTEGER NOT NULL,
    "operation_status_id" INTEGER DEFAULT 0 NOT NULL,
    "operation_status_info" INTEGER DEFAULT 0 NOT NULL,
    "jsonResult" BLOB SUB_TYPE TEXT
);

CREATE TABLE "TempOperations" (
    "operation_id" INTEGER GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "task_id" INTEGER NOT NULL,
    "target" VARCHAR(255),
    "target_type" SMALLINT DEFAULT 0 NOT NULL,
    "operation_type" INTEGER NOT NULL,
    "operation_status_id" INTEGER DEFAULT 0 NOT NULL,
    "operation_status_info" INTEGER DEFAULT 0 NOT NULL,
    "jsonResult" BLOB SUB_TYPE TEXT
);

CREATE INDEX "IX_Operations_task" ON "Operations" ("task_id");
CREATE INDEX "IX_TempOperations_task" ON "TempOperations" ("task_id");

/* Gateway */

CREATE TABLE "Gateway" (
    "gateway_internal_id" INTEGER GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "gateway_agent_id" VARCHAR(255) NOT NULL,
    "device_rest_url" VARCHAR(1024) NOT NULL,
    "user_name" VARCHAR(255),
    "password" VARCHAR(1024),
    "access_code" VARCHAR(255) NOT NULL,
    "description" VARCHAR(1024),
    "connection_mode" INTEGER DEFAULT 0 NOT NULL,
    "device_registration_mode" INTEGER DEFAULT 0 NOT NULL,
    "access_token" BLOB SUB_TYPE TEXT NOT NULL,
    "refresh_token" BLOB SUB_TYPE TEXT NOT NULL,
    "registration_mode" INTEGER,
    "registration_time" TIMESTAMP NOT NULL,
    "restart_time" TIMESTAMP NOT NULL,
    "group_name" VARCHAR(255),
    "auto_device_registration" SMALLINT DEFAULT 0 NOT NULL
);

CREATE TABLE "GatewayJobs" (
    "job_type" INTEGER NOT NULL UNIQUE,
    "job_id" VARCHAR(255) NOT NULL
);

CREATE TABLE "GatewayProperties" (
    "ID" VARCHAR(255) NOT NULL PRIMARY KEY,
    "value" BLOB SUB_TYPE TEXT
);

CREATE TABLE "GatewayExternalProxy" (
    "proxy_connection_type" INTEGER DEFAULT 0 NOT NULL,
    "host_name" VARCHAR(255),
    "user_name" VARCHAR(255),
    "password" VARCHAR(1024),
    "port" INTEGER,
    "single_point_communication" SMALLINT DEFAULT 0 NOT NULL
);

CREATE TABLE "DeviceCounterConsumableJobs" (
    "job_id" VARCHAR(255) NOT NULL PRIMARY KEY,
    "deviceIds" BLOB SUB_TYPE TEXT NOT NULL,
    "posting_time" TIMESTAMP NOT NULL
);

CREATE TABLE "ReservedTasks" (
    "task_id" VARCHAR(255) NOT NULL PRIMARY KEY,
    "task_type" INTEGER,
    "value" BLOB SUB_TYPE TEXT,
    "job_info" BLOB SUB_TYPE TEXT
);

CREATE TABLE "ReservedTasksFwPackages" (
    "package_id" VARCHAR(255) NOT NULL PRIMARY KEY,
    "file_id" VARCHAR(255)
);

CREATE TABLE "ReservedTasksDevices" (
    "task_id" VARCHAR(255) NOT NULL,
    "device_id" VARCHAR(100) NOT NULL,
    "status" INTEGER,
    PRIMARY KEY ("task_id", "device_id")
);

/* Platform */

CREATE TABLE "User" (
    "login" VARCHAR(255) NOT NULL PRIMARY KEY,
    "password_hash" VARCHAR(1024),
    "devices_per_page" INTEGER DEFAULT 25 NOT NULL,
    "user_id" INTEGER GENERATED BY DEFAULT AS IDENTITY NOT NULL UNIQUE,
    "role" INTEGER DEFAULT 2 NOT NULL,
    "is_locked" SMALLINT DEFAULT 0 NOT NULL
);

CREATE TABLE "AuditLog" (
    "event_type" INTEGER NOT NULL,
    "outcome" INTEGER NOT NULL,
    "user_name" VARCHAR(255) NOT NULL,
    "description" VARCHAR(4096),
    "timestamp" TIMESTAMP NOT NULL
);

CREATE TABLE "AuditLogSettings" (
    "audit_log_settings_id" INTEGER NOT NULL PRIMARY KEY,
    "storage_period" INTEGER,
    "export_before_cleanup" SMALLINT,
    "audit_error_notification" SMALLINT,
    "report_notification" SMALLINT
);

CREATE TABLE "SystemInformation" (
    "operations_port" INTEGER,
    "web_port" INTEGER,
    "dordalix_connection_port" INTEGER,
    "instance_id" VARCHAR(64),
    "ga_tracking_id" VARCHAR(64)
);

CREATE TABLE "SystemConfiguration" (
    "key" VARCHAR(255) NOT NULL PRIMARY KEY,
    "value" BLOB SUB_TYPE TEXT
);

CREATE TABLE "SystemLevelQuartzJobEntry" (
    "quartz_job_type" INTEGER NOT NULL,
    "quartz_job_id" VARCHAR(255) NOT NULL,
    "timestamp" TIMESTAMP NOT NULL
);

CREATE INDEX "IX_QuartzJobEntry_type" ON "SystemLevelQuartzJobEntry" ("quartz_job_type");

CREATE TABLE "Notification" (
    "notification_id" INTEGER GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "event_type" INTEGER NOT NULL,
    "importance" INTEGER NOT NULL,
    "title" VARCHAR(1024),
    "message" BLOB SUB_TYPE TEXT,
    "message_args" BLOB SUB_TYPE TEXT,
    "created_time" TIMESTAMP NOT NULL
);

CREATE TABLE "ClusterInstance" (
    "instance_id" VARCHAR(64) NOT NULL PRIMARY KEY,
    "protocol" VARCHAR(16),
    "ip_address" VARCHAR(255),
    "master_port" INTEGER,
    "replica_port" INTEGER
);

/* Local device agent management (034/043): hosts found by discovery and the Windows credentials used to reach them */
CREATE TABLE "Host" (
    "host_id" INTEGER GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    "host_name" VARCHAR(255),
    "ip_address" VARCHAR(64) NOT NULL UNIQUE,
    "agent_version" VARCHAR(64),
    "created_time" TIMESTAMP NOT NULL,
    "discovered_time" TIMESTAMP NOT NULL
);

CREATE TABLE "HostCredentials" (
    "user_name" VARCHAR(255) NOT NULL,
    "password" VARCHAR(1024),
    "domain_name" VARCHAR(255)
);

/* Quartz ADO.NET job store of the clustered schedulers (052; quartz.jobStore.tablePrefix QRTZ_, FirebirdDelegate).
   Quartz's SQL names them unquoted, so they stand in upper case. */
CREATE TABLE QRTZ_JOB_DETAILS (
    SCHED_NAME VARCHAR(120) NOT NULL,
    JOB_NAME VARCHAR(200) NOT NULL,
    JOB_GROUP VARCHAR(200) NOT NULL,
    DESCRIPTION VARCHAR(250),
    JOB_CLASS_NAME VARCHAR(250) NOT NULL,
    IS_DURABLE BOOLEAN NOT NULL,
    IS_NONCONCURRENT BOOLEAN NOT NULL,
    IS_UPDATE_DATA BOOLEAN NOT NULL,
    REQUESTS_RECOVERY BOOLEAN NOT NULL,
    JOB_DATA BLOB SUB_TYPE BINARY,
    CONSTRAINT PK_QRTZ_JOB_DETAILS PRIMARY KEY (SCHED_NAME, JOB_NAME, JOB_GROUP)
);

CREATE TABLE QRTZ_TRIGGERS (
    SCHED_NAME VARCHAR(120) NOT NULL,
    TRIGGER_NAME VARCHAR(150) NOT NULL,
    TRIGGER_GROUP VARCHAR(150) NOT NULL,
    JOB_NAME VARCHAR(200) NOT NULL,
    JOB_GROUP VARCHAR(200) NOT NULL,
    DESCRIPTION VARCHAR(250),
    NEXT_FIRE_TIME BIGINT,
    PREV_FIRE_TIME BIGINT,
    PRIORITY INTEGER,
    TRIGGER_STATE VARCHAR(16) NOT NULL,
    TRIGGER_TYPE VARCHAR(8) NOT NULL,
    START_TIME BIGINT NOT NULL,
    END_TIME BIGINT,
    CALENDAR_NAME VARCHAR(200),
    MISFIRE_INSTR SMALLINT,
    JOB_DATA BLOB SUB_TYPE BINARY,
    CONSTRAINT PK_QRTZ_TRIGGERS PRIMARY KEY (SCHED_NAME, TRIGGER_NAME, TRIGGER_GROUP),
    CONSTRAINT FK_QRTZ_TRIGGERS_JOB FOREIGN KEY (SCHED_NAME, JOB_NAME, JOB_GROUP) REFERENCES QRTZ_JOB_DETAILS (SCHED_NAME, JOB_NAME, JOB_GROUP)
);

CREATE TABLE QRTZ_SIMPLE_TRIGGERS (
    SCHED_NAME VARCHAR(120) NOT NULL,
    TRIGGER_NAME VARCHAR(150) NOT NULL,
    TRIGGER_GROUP VARCHAR(150) NOT NULL,
    REPEAT_COUNT BIGINT NOT NULL,
    REPEAT_INTERVAL BIGINT NOT NULL,
    TIMES_TRIGGERED BIGINT NOT NULL,
    CONSTRAINT PK_QRTZ_SIMPLE_TRIGGERS PRIMARY KEY (SCHED_NAME, TRIGGER_NAME, TRIGGER_GROUP),
    CONSTRAINT FK_QRTZ_SIMPLE_TRIGGERS FOREIGN KEY (SCHED_NAME, TRIGGER_NAME, TRIGGER_GROUP) REFERENCES QRTZ_TRIGGERS (SCHED_NAME, TRIGGER_NAME, TRIGGER_GROUP) ON DELETE CASCADE
);

CREATE TABLE QRTZ_SIMPROP_TRIGGERS (
    SCHED_NAME VARCHAR(120) NOT NULL,
    TRIGGER_NAME VARCHAR(150) NOT NULL,
    TRIGGER_GROUP VARCHAR(150) NOT NULL,
    STR_PROP_1 VARCHAR(512),
    STR_PROP_2 VARCHAR(512),
    STR_PROP_3 VARCHAR(512),
    INT_PROP_1 INTEGER,
    INT_PROP_2 INTEGER,
    LONG_PROP_1 BIGINT,
    LONG_PROP_2 BIGINT,
    DEC_PROP_1 NUMERIC(13,4),
    DEC_PROP_2 NUMERIC(13,4),
    BOOL_PROP_1 BOOLEAN,
    BOOL_PROP_2 BOOLEAN,
    TIME_ZONE_ID VARCHAR(80),
    CONSTRAINT PK_QRTZ_SIMPROP_TRIGGERS PRIMARY KEY (SCHED_NAME, TRIGGER_NAME, TRIGGER_GROUP),
    CONSTRAINT FK_QRTZ_SIMPROP_TRIGGERS FOREIGN KEY (SCHED_NAME, TRIGGER_NAME, TRIGGER_GROUP) REFERENCES QRTZ_TRIGGERS (SCHED_NAME, TRIGGER_NAME, TRIGGER_GROUP) ON DELETE CASCADE
);

CREATE TABLE QRTZ_CRON_TRIGGERS (
    SCHED_NAME VARCHAR(120) NOT NULL,
    TRIGGER_NAME VARCHAR(150) NOT NULL,
    TRIGGER_GROUP VARCHAR(150) NOT NULL,
    CRON_EXPRESSION VARCHAR(250) NOT NULL,
    TIME_ZONE_ID VARCHAR(80),
    CONSTRAINT PK_QRTZ_CRON_TRIGGERS PRIMARY KEY (SCHED_NAME, TRIGGER_NAME, TRIGGER_GROUP),
    CONSTRAINT FK_QRTZ_CRON_TRIGGERS FOREIGN KEY (SCHED_NAME, TRIGGER_NAME, TRIGGER_GROUP) REFERENCES QRTZ_TRIGGERS (SCHED_NAME, TRIGGER_NAME, TRIGGER_GROUP) ON DELETE CASCADE
);

CREATE TABLE QRTZ_BLOB_TRIGGERS (
    SCHED_NAME VARCHAR(120) NOT NULL,
    TRIGGER_NAME VARCHAR(150) NOT NULL,
    TRIGGER_GROUP VARCHAR(150) NOT NULL,
    BLOB_DATA BLOB SUB_TYPE BINARY,
    CONSTRAINT PK_QRTZ_BLOB_TRIGGERS PRIMARY KEY (SCHED_NAME, TRIGGER_NAME, TRIGGER_GROUP),
    CONSTRAINT FK_QRTZ_BLOB_TRIGGERS FOREIGN KEY (SCHED_NAME, TRIGGER_NAME, TRIGGER_GROUP) REFERENCES QRTZ_TRIGGERS (SCHED_NAME, TRIGGER_NAME, TRIGGER_GROUP) ON DELETE CASCADE
);

CREATE TABLE QRTZ_CALENDARS (
    SCHED_NAME VARCHAR(120) NOT NULL,
    CALENDAR_NAME VARCHAR(200) NOT NULL,
    CALENDAR BLOB SUB_TYPE BINARY NOT NULL,
    CONSTRAINT PK_QRTZ_CALENDARS PRIMARY KEY (SCHED_NAME, CALENDAR_NAME)
);

CREATE TABLE QRTZ_PAUSED_TRIGGER_GRPS (
    SCHED_NAME VARCHAR(120) NOT NULL,
    TRIGGER_GROUP VARCHAR(150) NOT NULL,
    CONSTRAINT PK_QRTZ_PAUSED_TRIGGER_GRPS PRIMARY KEY (SCHED_NAME, TRIGGER_GROUP)
);

CREATE TABLE QRTZ_FIRED_TRIGGERS (
    SCHED_NAME VARCHAR(120) NOT NULL,
    ENTRY_ID VARCHAR(140) NOT NULL,
    TRIGGER_NAME VARCHAR(150) NOT NULL,
    TRIGGER_GROUP VARCHAR(150) NOT NULL,
    INSTANCE_NAME VARCHAR(200) NOT NULL,
    FIRED_TIME BIGINT NOT NULL,
    SCHED_TIME BIGINT NOT NULL,
    PRIORITY INTEGER NOT NULL,
    STATE VARCHAR(16) NOT NULL,
    JOB_NAME VARCHAR(200),
    JOB_GROUP VARCHAR(200),
    IS_NONCONCURRENT BOOLEAN,
    REQUESTS_RECOVERY BOOLEAN,
    CONSTRAINT PK_QRTZ_FIRED_TRIGGERS PRIMARY KEY (SCHED_NAME, ENTRY_ID)
);

CREATE TABLE QRTZ_SCHEDULER_STATE (
    SCHED_NAME VARCHAR(120) NOT NULL,
    INSTANCE_NAME VARCHAR(200) NOT NULL,
    LAST_CHECKIN_TIME BIGINT NOT NULL,
    CHECKIN_INTERVAL BIGINT NOT NULL,
    CONSTRAINT PK_QRTZ_SCHEDULER_STATE PRIMARY KEY (SCHED_NAME, INSTANCE_NAME)
);

CREATE TABLE QRTZ_LOCKS (
    SCHED_NAME VARCHAR(120) NOT NULL,
    LOCK_NAME VARCHAR(40) NOT NULL,
    CONSTRAINT PK_QRTZ_LOCKS PRIMARY KEY (SCHED_NAME, LOCK_NAME)
);

CREATE INDEX IDX_QRTZ_T_NEXT_FIRE_TIME ON QRTZ_TRIGGERS (SCHED_NAME, TRIGGER_STATE, NEXT_FIRE_TIME);
CREATE TABLE "DeviceOfflineLog" (
    "device_id" VARCHAR(100) NOT NULL PRIMARY KEY,
    "offline_time" TIMESTAMP NOT NULL,
    "offline_reason" INTEGER DEFAULT 0 NOT NULL
);
