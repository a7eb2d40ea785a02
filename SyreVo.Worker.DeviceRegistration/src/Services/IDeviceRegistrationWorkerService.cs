/*
 * Declares what the worker needs from registration: registering a device by id with optional
 * settings, registering after discovery with an auto-registration flag, and getting a device's
 * registration proxy settings.
 */
using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.Discovery.Enums;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.TmmsIntegration;

namespace SyreVo.Worker.DeviceRegistration.Services
{
    public interface IDeviceRegistrationWorkerService
    {
        Task<DeviceRegistrationOperationResult> RegisterDevice(string deviceId, RegistrationSettings registrationSettings = null);
        Task<DeviceRegistrationOperationResult> RegisterDeviceAfterDiscovery(string deviceId, DiscoveryType discoveryType, bool isAutoRegistrationRequired);
        ProxySettings GetRegistrationProxySettings(string deviceId);
    }
}
