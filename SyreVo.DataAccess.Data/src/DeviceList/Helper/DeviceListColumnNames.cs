/*
 * Column names, plus one computed select expression, used to build and read the device list query.
 */
namespace SyreVo.DataAccess.Data.DeviceList.Helper
{
    internal static class DeviceListColumnNames
    {
        public const string DeviceId = "device_id";
        public const string ModelName = "model_name";
        public const string IpAddress = "ip_address";
        public const string IpAddressSort = "sortable_ip";
        public const string HostName = "host_name";
        public const string SerialNumber = "serial_number";
        public const string CounterResult = "post_counter_result";
        public const string CounterResultTime = "post_counter_result_time";
        public const string ConsumablesResult = "post_consumable_result";
        public const string ConsumablesResultTime = "post_consumable_result_time";
        public const string AlertsResult = "post_alerts_result";
        public const string AlertsResultTime = "post_alerts_result_time";
        /// <summary>
        /// BrandName maps to oem_brand_name and BaseBrandName to brand_name. The converter uses the
        /// first for the vendor and the second for the competitor check.
        /// </summary>
        public const string BrandName = "oem_brand_name";
        public const string BaseBrandName = "brand_name";
        public const string MacAddress = "mac_address";
        public const string GroupName = "group_name";
        public const string RegistrationStatus = "registered_to_dordalix";
        public const string DeviceStatus = "status";
        public const string GwConnectionType = "gw_connection_status";
        public const string RegistrationType = "registration_type";
        public const string ConnectionType = "connection_type";
        public const string IsLocalDeviceAgent = "is_local_device_agent";
        public const string DeviceAgentVersion = "device_agent_version";
        public const string IsSpUsed = "sp_in_use";
        public const string SpError = "sp_error";
        public const string WsdConnection = "wsd_connection";
        public const string RegistrationError = "registration_error";
        /// <summary>
        /// This is a select expression, not a bare column: rows whose status equals 12 get 0 and
        /// all others get 1. The result is exposed under ConnectionStatusAlias, which is the name
        /// the converter reads.
        /// </summary>
        public const string ConnectionStatus = @"IIF(""status"" = 12, 0, 1) as connectionStatus";
        public const string ConnectionStatusAlias = "connectionStatus";
        public const string UseSnmpV12 = "use_snmpv1_v2";
        public const string UseSnmpV3 = "use_snmpv3";
        public const string IsUseSsl = "is_use_ssl";
    }
}
