/*
 * Registers a device with a remote service over HTTP and reports the result as an
 * OperationStatusInfo. RegisterDeviceAsync first checks that the device agent version is the
 * 3.8-and-earlier scheme and that the registration settings and their DaSettings are present. It
 * then loads the device's adaptor parameters and host name, optionally overrides the login
 * credentials, and builds RegistrationOptions from the gateway's client request settings and the
 * supplied settings. Finally it hands those options to an HttpRegistrationController. Validation
 * problems return specific status codes, and exceptions inside the try block are mapped to
 * statuses instead of being thrown. The data access dependencies are resolved lazily from IoC,
 * while the gateway service is resolved when the instance is created.
 */
using System;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.AccessDevice.DeviceRegistration.HTTP;
using SyreVo.AccessDevice.DeviceRegistration.Models.Options;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;
using SyreVo.Utility.DomainModel.Gateway;
using System.Threading.Tasks;
using SyreVo.AccessDevice.DeviceRegistration.Exceptions;
using SyreVo.Utility.DomainModel.TmmsIntegration;
using SyreVo.Worker.EvriZa.Services.Abstract;
using SyreVo.Worker.EvriZa.Services.Helpers;

namespace SyreVo.Worker.EvriZa.Services
{
    public class TmmsIntegrationHttpDeviceService : ITmmsIntegrationHttpDeviceService
    {
        private readonly Lazy<ILogger<TmmsIntegrationHttpDeviceService>> _lazyLogger
            = IoC.Instance().GetLazy<ILogger<TmmsIntegrationHttpDeviceService>>();
        private ILogger<TmmsIntegrationHttpDeviceService> _logger => _lazyLogger.Value;

        /// <summary>
        /// Unlike the other dependencies, this one is resolved eagerly at construction, and being
        /// protected it can be read or reassigned by derived classes.
        /// </summary>
        protected IGatewayService _gatewayService = IoC.Instance().Get<IGatewayService>();

        /// <summary>
        /// Resolved lazily on first use of _obrovikDeviceDataAccess, which supplies the adaptor
        /// parameters and base info below.
        /// </summary>
        private readonly Lazy<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess> _obrovikLazyDeviceDataAccess
            = IoC.Instance().GetLazy<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess>();

        private OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess _obrovikDeviceDataAccess => _obrovikLazyDeviceDataAccess.Value;

        /// <summary>
        /// Lazily supplies the device agent version settings used to gate registration.
        /// </summary>
        private readonly Lazy<IDeviceRegistrationDataAccess> _lazyDeviceRegistrationDataAccess
            = IoC.Instance().GetLazy<IDeviceRegistrationDataAccess>();

        private IDeviceRegistrationDataAccess _registrationDataAccess => _lazyDeviceRegistrationDataAccess.Value;

        public async Task<OperationStatusInfo> RegisterDeviceAsync(string deviceId, RegistrationSettings registrationSettings)
        {
            _logger.LogDebug("RegisterDevice(): Device " + LogProtector.Hash(deviceId));

            RegistrationModeSettings daSettings = _registrationDataAccess.GetDeviceAgentVersion(deviceId);

            _logger.LogDebug($"RegisterDevice(): Device agent version = {daSettings.DeviceAgentVersionSupport.ToString()} "
                             + $"IsDeviceSupportsMonitorRegistration={daSettings.IsDeviceSupportsMonitorRegistration}");

            // Only Version_3_8_and_earlier devices are registered here. Any other version returns
            // Device_DaCommunicationSchemeIsNotSupported, and this check runs before the settings
            // are validated, so a wrong version wins even when the settings are null.
            if (daSettings.DeviceAgentVersionSupport != DeviceAgentVersionSupport.Version_3_8_and_earlier)
            {
                _logger.LogError("RegisterDevice(): Unable to register device as DA by using HTTP: incorrect device agent version");
                return OperationStatusInfo.Device_DaCommunicationSchemeIsNotSupported;
            }

            if (registrationSettings == null)
            {
                _logger.LogError("RegisterDevice(): Registration settings are null");
                return OperationStatusInfo.Device_InvalidSetting;
            }

            if (registrationSettings.DaSettings == null)
            {
                _logger.LogError("RegisterDevice(): Device agent settings are null");
                return OperationStatusInfo.Device_InvalidSetting;
            }

            try
            {
                DeviceAdaptorParams adaptorParams = _obrovikDeviceDataAccess.GetDeviceAdaptorParams(deviceId);

                // The stored login is replaced only when both username and password are non-empty.
                // If either one is missing, the adaptor keeps its existing credentials untouched.
                if (!string.IsNullOrEmpty(registrationSettings?.DaSettings?.Version11AndEarlier?.CommandCenterCredentials?.Username))
                {
                    if (!string.IsNullOrEmpty(registrationSettings?.DaSettings?.Version11AndEarlier?.CommandCenterCredentials?.Password))
                    {
                        adaptorParams.LoginUserName =
                            registrationSettings.DaSettings.Version11AndEarlier.CommandCenterCredentials.Username;
                        adaptorParams.LoginPassword =
                            registrationSettings.DaSettings.Version11AndEarlier.CommandCenterCredentials.Password;
                    }
                }

                DeviceBaseInfo deviceBaseInfo = _obrovikDeviceDataAccess.GetDeviceBaseInfo(deviceId);

                // The controller receives the adaptor parameters after the optional credential
                // override, so the override takes effect for this registration.
                var httpRegistrationController = new HttpRegistrationController(
                    deviceId,
                    deviceBaseInfo.HostName,
                    adaptorParams);

                ClientRequestSettings clientRequestSettings = _gatewayService.GetClientRequestSettings();

                // A proxy host without a port is rejected here. This guard is what keeps
                // ProxySettings.Port.Value in the options below from throwing when a proxy is
                // used.
                if (!string.IsNullOrEmpty(registrationSettings.DaSettings.ProxySettings?.HostName)
                    && !registrationSettings.DaSettings.ProxySettings.Port.HasValue)
                {
                    _logger.LogError("RegisterDevice(): Proxy port is not set");
                    return OperationStatusInfo.Device_InvalidSetting;
                }

                // Credentials is null when ManagerCredentials is null. Proxy is null when
                // ProxySettings is null or its host name is empty, so a port or user name given
                // without a host is ignored.
                var options = new RegistrationOptions
                {
                    ServerUrl = clientRequestSettings.DeviceRestUrl,
                    AccessCode = registrationSettings.AccessCode,
                    Description = registrationSettings.DaSettings.Description,
                    Credentials = registrationSettings.ManagerCredentials == null ? null : new RegistrationCredentials()
                    {
                        UserName = registrationSettings.ManagerCredentials.Username,
                        Password = registrationSettings.ManagerCredentials.Password,
                    },
                    Proxy = registrationSettings.DaSettings.ProxySettings == null
                        || string.IsNullOrEmpty(registrationSettings.DaSettings.ProxySettings.HostName)
                            ? null : new RegistrationProxy()
                            {
                                Host = registrationSettings.DaSettings.ProxySettings.HostName,
                                Port = registrationSettings.DaSettings.ProxySettings.Port.Value,
                                UserName = registrationSettings.DaSettings.ProxySettings.UserName,
                                Password = registrationSettings.DaSettings.ProxySettings.Password,
                                NotUseProxy = registrationSettings.DaSettings.ProxySettings.NotUseProxyForFollowingDomains
                            }
                };

                // Success is returned only if RegisterAsync completes without throwing.
                await httpRegistrationController.RegisterAsync(options);

                return OperationStatusInfo.Success;
            }
            catch (DeviceRegistrationException exception)
            {
                // The exception's Error value is converted through ToOperationStatusInfo, so the
                // caller sees the specific registration failure rather than a generic one.
                _logger.SecureLogError(exception, $"RegisterDevice(): Device registration exception occurred with error {exception.Error}");
                return exception.Error.ToOperationStatusInfo();
            }
            catch (Exception exception)
            {
                // Any other exception, including a null adaptor or base info lookup failing,
                // becomes Device_RegistrationFailed.
                _logger.SecureLogError(exception, $"RegisterDevice(): Exception occurred during device registration");
                return OperationStatusInfo.Device_RegistrationFailed;
            }
        }
    }
}
