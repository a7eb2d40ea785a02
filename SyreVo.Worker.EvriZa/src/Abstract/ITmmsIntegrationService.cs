using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.TmmsIntegration;

namespace SyreVo.Worker.EvriZa.Services.Abstract
{
    /// <summary>
    /// Interface ITmmsIntegrationService
    /// </summary>
    public interface ITmmsIntegrationService
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        bool Init();

        /// <summary>
        /// Registers the device.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="registrationSettings">The registration settings.</param>
        /// <returns>Task&lt;DeviceRegistrationResult&gt;.</returns>
        Task<DeviceRegistrationResult> RegisterDeviceLegacyAsync(string deviceId, RegistrationSettings registrationSettings = null);
        Task<DeviceRegistrationResult> RegisterDeviceHttpAsync(string deviceId, RegistrationSettings registrationSettings);
        Task<DeviceRegistrationResult> RegisterDeviceWsdlAsync(string deviceId, RegistrationSettings registrationSettings);

        /// <summary>
        /// Updates the device.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns>Task&lt;OperationStatusInfo&gt;.</returns>
        Task<OperationStatusInfo> UpdateDeviceLegacyAsync(string deviceId);

        /// <summary>
        /// Updates the post result.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="opertaionType">The opertaion type.</param>
        /// <param name="postResult">The post result.</param>
        /// <returns>Task.</returns>
        Task UpdatePostResultAsync(string deviceId, OperationType opertaionType, OperationStatusInfo postResult);
        /// <summary>
        /// Posts the alerts.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="details">The details.</param>
        /// <returns>Task&lt;OperationStatusInfo&gt;.</returns>
        Task<OperationStatusInfo> PostAlertsAsync(string deviceId, PostRequestOrigin details);

        /// <summary>
        /// Posts the counters.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="details">The details.</param>
        /// <returns>Task&lt;OperationStatusInfo&gt;.</returns>
        Task<OperationStatusInfo> PostCountersAsync(string deviceId, PostRequestOrigin details);

        /// <summary>
        /// Posts the consumables.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="details">The details.</param>
        /// <returns>Task&lt;OperationStatusInfo&gt;.</returns>
        Task<OperationStatusInfo> PostConsumablesAsync(string deviceId, PostRequestOrigin details);
        Task<OperationStatusInfo> GetAgentRegistrationStatusAsync(string deviceId);
        void DeleteDevice(string deviceId);
        /// <summary>
        /// Posts the discovered devices information asynchronous.
        /// </summary>
        /// <param name="discoveredDevicesRequest">The discovered devices request.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        Task<bool> PostDiscoveredDevicesInfoAsync(SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.DiscoveredDevicesRequest discoveredDevicesRequest);
    }
}
