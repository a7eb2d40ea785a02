/*
 * Lists the kinds of data model; members after NoDataModel take implicit values counting up by
 * one, so inserting or reordering members changes later numbers.
 */
namespace OBROVIK.Analytics.DataModel
{
    public enum DataModelType
    {
        /// <summary>
        /// Zero is the enum default, so an unset value reads as NoDataModel.
        /// </summary>
        NoDataModel = 0,
        TaskGeneralInformation,
        TaskMaintenanceInformation,
        PollingMaintenanceInformation,
        DeviceMaintenanceInformation,
        DeviceModelInformation,
        AddressBookMaintenanceInformation,
        HyPASMaintenanceInformation,
        SmartDiscoveryInformation,
        SystemConfigurationInformation,
        RestartInformation,
        DeviceSystemSettingsInformation,
        DeviceDefaultSettingsInformation,
        DeviceNetworkSettingsInformation,
        DeviceAdvancedSettingsInformation,
        DocumentBoxInformation,
        DeviceUsersInformation,
        NotificationInformation,
        ReportInformation,
    }
}
