using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.Service;
using SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.DeviceRegistration;

namespace SyreVo.DataAccess.Data.Abstract
{
    /// <summary>
    /// Defines methods for Device data
    /// </summary>
    public interface IDeviceDataAccess
    {
        /// <summary>
        /// Updates the device information.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="registrationType">Type of the registration.</param>
        /// <param name="connectionType">Type of the connection.</param>
        void UpdateDeviceInfo(string deviceId, RegistrationType registrationType, ConnectionType connectionType);

        /// <summary>
        /// Gets the device discovered count.
        /// </summary>
        /// <param name="taskId">The task identifier.</param>
        (int TargetDevicesCount, int DiscoveredDevicesCount)? GetDeviceDiscoveredCount(int taskId);

        /// <summary>
        /// Deletes the GwFull device and all device information
        /// </summary>
        /// <param name="deviceId"></param>
        void DeleteDeviceGwFull(string deviceId);

        /// <summary>
        /// Returns device base information with narrowed number of fields.
        /// </summary>
        /// <param name="serialNumber">Serial number.</param>
        /// <param name="macAddress">MAC address.</param>
        GwDeviceBaseInfo GetDeviceBaseInfoLightBySnOrMac(string serialNumber, string macAddress);

        /// <summary>
        /// Updates the device agent version.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="deviceAgentVersion">The device agent version.</param>
        void UpdateDeviceDAVersion(string deviceId, DeviceAgentVersionSupport deviceAgentVersion);

        void UpdateDeviceInfo(string deviceId,
            RegistrationType registrationType,
            ConnectionType connectionType,
            bool isRegistered,
            bool isDeviceSupportsManagedRegistration,
            bool updateRegistration);

        /// <summary>
        /// Gets the proxy settings that are saved for most recent registration.
        /// </summary>
        /// <param name="deviceId">The id of device</param>
        /// <returns>Saved proxy settings</returns>
        ProxySettings GetDeviceProxySettings(string deviceId);

        /// <summary>
        /// Inserts or updates proxy setting that were used for device registration.
        /// </summary>
        /// <param name="deviceId">The device id for which proxy settings should be stored</param>
        /// <param name="proxySettings">The proxy settings that should be saved</param>
        void InsertOrUpdateDeviceProxySettings(string deviceId, ProxySettings proxySettings);

        /// <summary>
        /// Updates the usage of the SinglePoint for device.
        /// </summary>
        /// <param name="deviceId">The identifier of the device.</param>
        /// <param name="isInUse">Defines if SP used for device during last registration attempt.</param>
        /// <param name="hasError">Defines if SP had error during last usage.</param>
        void UpdateSinglePointUsage(string deviceId, bool isInUse, bool hasError);

        /// <summary>
        /// Deletes the gwfull.device_history_counter table
        /// </summary>
        void DeleteDeviceHistoricalCounters();

        /// <summary>
        /// Deletes the gwfull.device_history_toner table
        /// </summary>
        void DeleteDeviceHistoricalToners();

        /// <summary>
        /// Deletes the gwfull.device_history_alert table
        /// </summary>
        void DeleteDeviceHistoricalAlerts();

        /// <summary>
        /// Gets the counters for all devices.
        /// </summary>
        /// <returns>Be device id pairs of the counters</returns>
        Dictionary<string, DeviceCountersGateway> GetAllCounters();

        /// <summary>
        /// Gets the toners for all devices.
        /// </summary>
        /// <returns>Be device id pairs of the toners</returns>
        Dictionary<string, TonersGateway> GetAllToners();

        /// <summary>
        /// Selects the tasks ids for which none of the devices were registered or unregistered.
        /// </summary>
        /// <param name="operationType">The operation type.</param>
        IEnumerable<int> GetLatestUnsuccessfullyTasksIds(OperationType operationType);

        void UpdateWsdConnection(string deviceId, WsdConnection wsdConnection);

        void UpdateNotificationSettings(string deviceId, DeviceNotificationSettings notificationSettings);

        DeviceNotificationSettings GetNotificationSettings(string deviceId);

        IEnumerable<GeneralConsumable> SelectGeneralConsumables(string deviceId);

        bool ImportPasswords(Dictionary<string, string> deviceSerialAndPasswords);
    }
}
