using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.TmmsIntegration;

namespace SyreVo.Worker.EvriZa.Services.Abstract
{
    /// <summary>
    /// Interface ITmmsIntegrationLegacyDeviceService
    /// </summary>
    internal interface ITmmsIntegrationLegacyDeviceService : IBaseTmmsIntegrationService
    {
        /// <summary>
        /// Gets the registered device group.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns>Task&lt;System.String&gt;.</returns>
        Task<string> GetRegisteredDeviceGroup(string deviceId);

        /// <summary>
        /// Registers the device.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="registrationSettings">The registration settings.</param>
        /// <returns>Task&lt;OperationStatusInfo&gt;.</returns>
        Task<OperationStatusInfo> Post(string deviceId, RegistrationSettings registrationSettings = null);

        /// <summary>
        /// Updates the device settings.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns>Task&lt;OperationStatusInfo&gt;.</returns>
        Task<OperationStatusInfo> Update(string deviceId);

        /// <summary>
        /// Posts the device configuration.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns>Task.</returns>
        Task PostDeviceConfiguration(string deviceId);
    }
}
