/*
 * Registers a device as a device agent through the WSDL registration controller and turns the
 * outcome into an operation status. The agent version stored for the device decides whether the
 * call runs at all and which RegisterAsync overload runs. Settings are checked before any network
 * call. Options are built from the caller's settings plus the gateway's device REST URL. On
 * success, stored proxy settings, device status and the WSD warning flag are updated. On a
 * registration exception, the error code, and for some codes the device's live status, decide
 * whether a WSD warning is set and what status is returned. Collaborators are resolved lazily from
 * the IoC container, except the gateway service, which is resolved when the object is constructed.
 */
namespace SyreVo.Worker.EvriZa.Services
{
    using KDM.AccessDevice.DeviceController;
    using KDM.Service.Device.Filters.ExtenstionService.Abstract;
    using KDM.Worker.Device.Services;

    using Microsoft.Extensions.Logging;

    using OBROVIK.DataAccess.Data.Abstract;
    using OBROVIK.Utility.Common.Security;
    using OBROVIK.Utility.Common.Security.Logger;
    using OBROVIK.Utility.DomainModel.Device.Enums;
    using OBROVIK.Utility.DomainModel.TaskManager.Enum;
    using OBROVIK.Utility.Ioc;

    using SyreVo.AccessDevice.DeviceRegistration.Exceptions;
    using SyreVo.AccessDevice.DeviceRegistration.Models.Options;
    using SyreVo.AccessDevice.DeviceRegistration.WSDL;
    using SyreVo.DataAccess.Data.Abstract;
    using SyreVo.Service.Gateway.Service.Abstract;
    using SyreVo.Utility.DomainModel.TmmsIntegration;
    using SyreVo.Utility.DomainModel.DeviceRegistration.Enums;
    using SyreVo.Worker.Device.Service.Abstract;
    using SyreVo.Worker.EvriZa.Services.Abstract;
    using SyreVo.Worker.EvriZa.Services.Helpers;
    using System;

    /// <summary>
    /// Provides methods for registration device using wsdl interface
    /// </summary>
    public class TmmsIntegrationWsdlDeviceService : ITmmsIntegrationWsdlDeviceService
    {
        #region Lazy services

        /// <summary>
        /// Each Lazy field defers the container lookup until its property is first read.
        /// Constructing the service therefore does not need these registrations to exist yet, and
        /// later reads reuse the same instance.
        /// </summary>
        private readonly Lazy<ILogger<TmmsIntegrationWsdlDeviceService>> _lazyLogger =
            IoC.Instance().GetLazy<ILogger<TmmsIntegrationWsdlDeviceService>>();

        private readonly Lazy<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess> _obrovikLazyDeviceDataAccess =
            IoC.Instance().GetLazy<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess>();

        private readonly Lazy<SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess> _lazyDeviceDataAccess =
            IoC.Instance().GetLazy<SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess>();

        private readonly Lazy<IDeviceRegistrationDataAccess> _lazyDeviceRegistrationDataAccess =
            IoC.Instance().GetLazy<IDeviceRegistrationDataAccess>();

        /// <summary>
        /// Two worker services with the same interface name from different namespaces. This one is
        /// used only for UpdateProxySettings.
        /// </summary>
        private readonly Lazy<SyreVo.Worker.Device.Service.Abstract.IDeviceWorkerService> lazyGwDeviceWorkerService =
            IoC.Instance().GetLazy<SyreVo.Worker.Device.Service.Abstract.IDeviceWorkerService>();

        /// <summary>
        /// This one reads and changes device status.
        /// </summary>
        private readonly Lazy<KDM.Worker.Device.Services.IDeviceWorkerService> lazyDeviceWorkerService =
            IoC.Instance().GetLazy<KDM.Worker.Device.Services.IDeviceWorkerService>();

        #endregion Lazy services

        #region Services

        /// <summary>
        /// Gets logger
        /// </summary>
        private ILogger<TmmsIntegrationWsdlDeviceService> _logger
        {
            get
            {
                return this._lazyLogger.Value;
            }
        }

        /// <summary>
        /// Gets OBROVIK device data access object
        /// </summary>
        private OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess _obrovikDeviceDataAccess
        {
            get
            {
                return this._obrovikLazyDeviceDataAccess.Value;
            }
        }

        /// <summary>
        /// Gets device data access for gateway service.
        /// </summary>
        private  SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess _deviceDataAccess
        {
            get
            {
                return this._lazyDeviceDataAccess.Value;
            }
        }

        /// <summary>
        /// Gets device data access interface for device registration.
        /// </summary>
        private  IDeviceRegistrationDataAccess _registrationDataAccess
        {
            get
            {
                return this._lazyDeviceRegistrationDataAccess.Value;
            }
        }

        /// <summary>
        /// Gets the gw device worker service.
        /// </summary>
        private SyreVo.Worker.Device.Service.Abstract.IDeviceWorkerService gwWorkerService
        {
            get
            {
                return this.lazyGwDeviceWorkerService.Value;
            }
        }

        /// <summary>
        /// Gets the device worker service.
        /// </summary>
        private KDM.Worker.Device.Services.IDeviceWorkerService workerService
        {
            get
            {
                return this.lazyDeviceWorkerService.Value;
            }
        }

        #endregion Services

        #region Protected services

        /// <summary>
        /// gateway service
        /// </summary>
        protected IGatewayService _gatewayService = IoC.Instance().Get<IGatewayService>();

        #endregion Protected services

        #region Public methods

        /// <summary>
        /// registers device
        /// </summary>
        /// <param name="deviceId"> device identifier </param>
        /// <param name="registrationSettings"> registration settings </param>
        /// <returns> operation status </returns>
        public async System.Threading.Tasks.Task<OperationStatusInfo> RegisterDeviceAsync(
            string deviceId,
            RegistrationSettings registrationSettings)
        {
            this._logger.LogDebug("RegisterDevice(): Device " + LogProtector.Hash(deviceId));

            // The version lookup runs before any settings check. For a device whose stored version
            // is neither LowerThan14 nor HigherThan14, even null registrationSettings yields
            // OperationIncorrectExecution rather than DeviceIncorrectParameters.
            var registrationModeSettings = this._registrationDataAccess.GetDeviceAgentVersion(deviceId);
            this._logger.LogDebug("RegisterDevice(): Device agent version = " + registrationModeSettings.ToString());

            if (registrationModeSettings.DeviceAgentVersionSupport != DeviceAgentVersionSupport.LowerThan14
                && registrationModeSettings.DeviceAgentVersionSupport != DeviceAgentVersionSupport.HigherThan14)
            {
                this._logger.LogError("RegisterDevice(): Unable to register device as DA using WSDL: incorrect device agent version");
                return OperationStatusInfo.OperationIncorrectExecution;
            }

            if (registrationSettings == null)
            {
                this._logger.LogError("RegisterDevice(): Registration settings are null");
                return OperationStatusInfo.DeviceIncorrectParameters;
            }

            if (registrationSettings.DaSettings == null)
            {
                this._logger.LogError("RegisterDevice(): Device agent settings are null");
                return OperationStatusInfo.DeviceIncorrectParameters;
            }

            // A proxy host without a port is rejected here. This is what keeps
            // ProxySettings.Port.Value in the options below from throwing
            // InvalidOperationException.
            if (!string.IsNullOrEmpty(registrationSettings.DaSettings.ProxySettings?.HostName)
                && !registrationSettings.DaSettings.ProxySettings.Port.HasValue)
            {
                this._logger.LogError("RegisterDevice(): Proxy port is not set");
                return OperationStatusInfo.DeviceIncorrectParameters;
            }

            // Read outside the try, so a failure here reaches the caller instead of becoming
            // UnknownDeviceError. The catch block reuses these parameters to query the device.
            var deviceAdaptorParams = this._obrovikDeviceDataAccess.GetDeviceAdaptorParams(deviceId);

            try
            {
                var wsdlRegistration = new WsdlRegistrationController(deviceId, deviceAdaptorParams);

                // The registration target URL comes from the gateway's client settings, not from
                // the caller.
                var clientSettings = _gatewayService.GetClientRequestSettings();

                // Credentials stay null when no manager credentials are given. Proxy is set only
                // when a host name is present, the same condition that later decides whether proxy
                // settings are stored.
                var registrationOptions = new RegistrationOptions
                {
                    ServerUrl = clientSettings.DeviceRestUrl,
                    AccessCode = registrationSettings.AccessCode,
                    Description = registrationSettings.DaSettings.Description,
                    Credentials = registrationSettings.ManagerCredentials != null ? new RegistrationCredentials
                    {
                        UserName = registrationSettings.ManagerCredentials.Username,
                        Password = registrationSettings.ManagerCredentials.Password
                    } : null,
                    Proxy = registrationSettings.DaSettings.ProxySettings != null
                    && !string.IsNullOrEmpty(registrationSettings.DaSettings.ProxySettings.HostName) ? new RegistrationProxy
                    {
                        Host = registrationSettings.DaSettings.ProxySettings.HostName,
                        Port = registrationSettings.DaSettings.ProxySettings.Port.Value,
                        UserName = registrationSettings.DaSettings.ProxySettings.UserName,
                        Password = registrationSettings.DaSettings.ProxySettings.Password,
                        NotUseProxy = registrationSettings.DaSettings.ProxySettings.NotUseProxyForFollowingDomains
                    } : null
                };

                // Only these two branches are reachable, because the guard above has already
                // returned for any other version value.
                if (registrationModeSettings.DeviceAgentVersionSupport == DeviceAgentVersionSupport.LowerThan14)
                {
                    await wsdlRegistration.RegisterAsync(registrationOptions);
                }
                else if (registrationModeSettings.DeviceAgentVersionSupport == DeviceAgentVersionSupport.HigherThan14)
                {
                    // For 1.4 and later, the extra settings are checked only now. Returning here
                    // skips the controller call and leaves the WSD state and device status
                    // untouched.
                    if (registrationSettings.DaSettings?.Version14andLater == null)
                    {
                        this._logger.LogError(
                            "RegisterDevice(): Registration settings for DA v1.4 and later not specified");
                        return OperationStatusInfo.DeviceIncorrectParameters;
                    }

                    // Normal connection mode selects HttpsIpAddress. Every other
                    // ConnectionModeEnum value selects HttpsHostName.
                    var connectionMode = registrationSettings.DaSettings.Version14andLater.ConnectionMode == ConnectionModeEnum.Normal
                                         ? ConnectionMode.HttpsIpAddress
                                         : ConnectionMode.HttpsHostName;

                    await wsdlRegistration.RegisterAsync(registrationOptions, connectionMode);
                }

                // Proxy settings are stored only after RegisterAsync has returned without
                // throwing.
                if (registrationSettings.DaSettings.ProxySettings != null
                    && !string.IsNullOrEmpty(registrationSettings.DaSettings.ProxySettings.HostName))
                {
                    this.gwWorkerService.UpdateProxySettings(
                        deviceId,
                        registrationSettings.DaSettings.ProxySettings);
                }

                // The status moves to OfflineConnecting only from OfflineNotRegisteredDA. Any
                // other current status is left as it is.
                if (this.workerService.GetDeviceStatus(deviceId) == DeviceStatus.OfflineNotRegisteredDA)
                {
                    this.workerService.UpdateDeviceStatus(
                            deviceId,
                            DeviceStatus.OfflineConnecting);
                }

                // delete wsd warning
                this._deviceDataAccess.UpdateWsdConnection(deviceId, SyreVo.Utility.DomainModel.Device.Enums.WsdConnection.None);
                // Success is returned only after every follow-up update has run. If one of them
                // throws, the general catch returns UnknownDeviceError even though RegisterAsync
                // already completed.
                return OperationStatusInfo.Success;
            }
            catch (DeviceRegistrationException deviceRegistrationException)
            {
                this._logger.SecureLogError(deviceRegistrationException, $"RegisterDevice(): Device registration exception occurred with error {deviceRegistrationException.Error}");

                // Errors in the WSD warning list take the branch that asks the device for its
                // status. Every other error clears the WSD warning flag.
                if (deviceRegistrationException.Error.CheckDeviceregistrationError())
                {
                    // An exception thrown here is not caught by the sibling catch below, so it
                    // propagates to the caller.
                    var status = await DeviceController.GetController(deviceAdaptorParams).GetDeviceStatusAsync();

                    this._logger.LogError(deviceRegistrationException, $"RegisterDevice(): "
                        + $"Device registration exception occurred device status {status}");

                    // For example, WrongResponseHostname combined with a device reporting
                    // OfflineDisconnected stores OfflineNotRegisteredDA with reason ManuallySet.
                    // It returns OperationDeviceIsOffline instead of the table's
                    // OperationWsdWrongResponseHostName. Any other live status sets
                    // WsdTemporaryNotAvailable and falls through to the mapping.
                    if (status == DeviceStatus.OfflineNotRegisteredDA || status == DeviceStatus.OfflineDisconnected)
                    {
                        this.workerService.UpdateDeviceStatus(deviceId, DeviceStatus.OfflineNotRegisteredDA, out _, out _, OBROVIK.Utility.DomainModel.Device.Enums.OfflineReason.ManuallySet);

                        return OperationStatusInfo.OperationDeviceIsOffline;
                    }
                    else
                    {
                        // create wsd warning
                        this._deviceDataAccess.UpdateWsdConnection(deviceId, SyreVo.Utility.DomainModel.Device.Enums.WsdConnection.WsdTemporaryNotAvailable);
                    }
                }
                else
                {
                    // delete wsd warning
                    this._deviceDataAccess.UpdateWsdConnection(deviceId, SyreVo.Utility.DomainModel.Device.Enums.WsdConnection.None);
                }

                // For example, ConnectionTimeout is not in the warning list, so the WSD flag is
                // cleared above and DeviceErrorGettingResponse is returned.
                return deviceRegistrationException.Error.ToOperationStatusInfo();
            }
            catch (Exception exception)
            {
                // Catches everything else thrown inside the try, including failures from the
                // controller constructor, the gateway settings call and the status or proxy
                // updates.
                this._logger.SecureLogError(exception, $"RegisterDevice(): Exception occurred during device registration");
                return OperationStatusInfo.UnknownDeviceError;
            }
        }

        #endregion Public methods
    }
}
