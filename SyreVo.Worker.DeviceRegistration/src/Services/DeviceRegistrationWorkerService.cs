/*
 * Registers a device with the integration service, choosing legacy, HTTP or WSDL agent
 * registration from the stored connection-mode settings and the device agent version. Both public
 * entry points, manual registration and post-discovery registration, first look up the stored
 * registration status. They then poll the device's counters and alerts through one device
 * controller, and only then call PerformDeviceRegistration. That method waits for a registration
 * permission slot, picks the registration call, and writes the result and the resolved
 * registration type back to the data stores. Collaborators are resolved lazily from the IoC
 * container, so nothing is resolved until a method first uses it.
 */
using KDM.AccessDevice.DeviceController;
using KDM.Service.DeviceSettingsCore.DeviceSettingsExtractors.Alerts;
using KDM.Service.DeviceSettingsCore.DeviceSettingsExtractors.Counters;
using KDM.Worker.Device.Helpers;
using KDM.Worker.Device.Services;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Alerts;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.Discovery.Enums;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.DeviceRegistration.Enums;
using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;
using SyreVo.Utility.DomainModel.TmmsIntegration;
using SyreVo.Worker.DeviceRegistration.Services;
using SyreVo.Worker.DeviceRegistration.Services.Proxy;
using SyreVo.Worker.EvriZa.Services;
using SyreVo.Worker.EvriZa.Services.Abstract;
using System;
using System.Threading.Tasks;

namespace SyreVo.Worker.DeviceRegistration.Services;
    
public class DeviceRegistrationWorkerService : IDeviceRegistrationWorkerService
{
    /// <summary>
    /// Compared case-insensitively with the stored brand name in DetermineRegistrationType.
    /// </summary>
    private const string JALROVIK_BRANDNAME = "JALROVIK";
    /// <summary>
    /// System configuration key under which the DeviceConnectionModeSettings read by
    /// PerformDeviceRegistration are stored.
    /// </summary>
    private const string RegistrationSettingsKey = "gw-registration-settings";

    private readonly ILogger<DeviceRegistrationWorkerService> _logger =
        IoC.Instance().Get<ILogger<DeviceRegistrationWorkerService>>();

    /// <summary>
    /// The integration service comes from a factory rather than directly from the container, and
    /// the Lazy wrapper means the factory is called once per instance, on first access of
    /// _tmmsIntegrationService.
    /// </summary>
    private readonly Lazy<ITmmsIntegrationService> _lazyTmmsIntegrationService =
        new Lazy<ITmmsIntegrationService>(() =>
            IoC.Instance()
                .GetLazy<ITmmsIntegrationServiceFactory>().Value
                .CreateTmmsIntegrationService());

    private ITmmsIntegrationService _tmmsIntegrationService => _lazyTmmsIntegrationService.Value;

    /// <summary>
    /// Each data-access dependency is held as a Lazy from the container and exposed through an
    /// expression-bodied property, so resolution happens on first use rather than when the worker
    /// service is constructed.
    /// </summary>
    private readonly Lazy<IDeviceRegistrationDataAccess> _lazyDeviceRegistrationDataAccess =
        IoC.Instance().GetLazy<IDeviceRegistrationDataAccess>();

    private IDeviceRegistrationDataAccess _registrationDataAccess => _lazyDeviceRegistrationDataAccess.Value;

    /// <summary>
    /// Two different IDeviceDataAccess interfaces are used, so they are fully qualified to keep the
    /// OBROVIK and SyreVo stores apart.
    /// </summary>
    private readonly Lazy<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess> _lazyDeviceDataAccess = IoC.Instance().GetLazy<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess>();

    private OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess _deviceDataAccess => _lazyDeviceDataAccess.Value;

    private readonly Lazy<SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess> _lazySyreVoDeviceDataAccess = IoC.Instance().GetLazy<SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess>();

    private SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess _syreVoDeviceDataAccess => _lazySyreVoDeviceDataAccess.Value;
        
    private readonly Lazy<ISystemConfigurationDataAccess> _lazyConfigurationDataAccess = IoC.Instance().GetLazy<ISystemConfigurationDataAccess>();
    private ISystemConfigurationDataAccess _configurationDataAccess => _lazyConfigurationDataAccess.Value;
        
    private readonly Lazy<IGatewayDataAccess> _lazyGatewayDataAccess = IoC.Instance().GetLazy<IGatewayDataAccess>();
    private IGatewayDataAccess _gatewayDataAccess => _lazyGatewayDataAccess.Value;
        
    private readonly Lazy<IPollingDataAccess> _lazyPollingDataAccess = IoC.Instance().GetLazy<IPollingDataAccess>();
    private IPollingDataAccess _pollingDataAccess => _lazyPollingDataAccess.Value;

    private readonly Lazy<IDeviceWorkerService> _lazyDeviceWorkerService = IoC.Instance().GetLazy<IDeviceWorkerService>();
    private IDeviceWorkerService _deviceWorkerService => _lazyDeviceWorkerService.Value;

    /// <summary>
    /// Shared by all instances; used only by DecryptPasswords to turn stored encrypted passwords
    /// back into plain values before registration.
    /// </summary>
    private static IEncryption _encryptor = EncryptWithRijndaelAlgorithm.Instance;

    /// <summary>
    /// Register device. Try get permission and register if possible.
    /// </summary>
    /// <param name="deviceId">Device ID.</param>
    /// <param name="registrationSettings">Registration settings</param>
    /// <returns>Device registration operation result.</returns>
    public async Task<DeviceRegistrationOperationResult> RegisterDevice(string deviceId, RegistrationSettings registrationSettings)
    {
        // Any exception, including those rethrown by the polling helpers, ends in the generic
        // failure result after the catch instead of propagating to the caller.
        try
        {
            _logger.LogDebug($"RegisterDevice(): Register device {LogProtector.Hash(deviceId)}");

            // A null status means the device has no registration record; the deleted check only
            // chooses which failure to report, Device_Deleted or InvalidDeviceId.
            DeviceRegistrationStatus registrationStatus = _registrationDataAccess.GetDeviceRegistrationStatus(deviceId);
            if (registrationStatus == null)
            {
                if (_deviceDataAccess.IsDeviceDeleted(deviceId))
                {
                    _logger.LogWarning("RegisterDevice(): Unable to obtain registration status for device " + LogProtector.Hash(deviceId) + ": device is deleted");
                    return CreateOperationResult(OperationStatusInfo.Device_Deleted);
                }

                _logger.LogWarning("RegisterDevice(): Unable to obtain registration status for device " + LogProtector.Hash(deviceId) + ": device ID is incorrect");
                return CreateOperationResult(OperationStatusInfo.InvalidDeviceId);
            }

            // The adaptor parameters build the single controller that is shared by counter and
            // alert polling, so both talk to the device the same way.
            DeviceAdaptorParams deviceAdaptorParams = _deviceDataAccess.GetDeviceAdaptorParams(deviceId);

            var deviceProperties = _deviceDataAccess.GetDeviceProperties(deviceId);
                
            IDeviceController deviceController = DeviceController.GetController(deviceAdaptorParams);

            //Polling Device Counter
            await PollDeviceCountersAsync(deviceId, deviceAdaptorParams, deviceProperties, deviceController);

            //Polling Device Alerts
            await PollDeviceAlertsAsync(deviceId, deviceAdaptorParams, deviceProperties, deviceController);

            // Counters and alerts are polled before registration, and a failure in either throws,
            // so registration is skipped when the device cannot be polled. The stored IsRegistered
            // flag decides whether a permission slot must be obtained.
            var (operationStatus, registrationType) = await PerformDeviceRegistration(deviceId, registrationStatus.IsRegistered, registrationSettings);
            // Results from this entry point are always tagged ManualRegistration, whatever
            // registration type was chosen.
            return CreateOperationResult(operationStatus, registrationType, RegistrationMethod.ManualRegistration);
        }
        catch (Exception exception)
        {
            _logger.SecureLogError(exception, $"RegisterDevice(): Exception occurred during device registration");
        }

        return CreateOperationResult(OperationStatusInfo.Device_RegistrationOrConfigurationFailed);
    }

    /// <summary>
    /// Register device after discovery: it can be auto registering or register already registered device
    /// </summary>
    /// <param name="deviceId">Device ID</param>
    /// <param name="discoveryType">Discovery type</param>
    /// <param name="isAutoRegistrationRequired">Is auto registration required</param>
    /// <returns>Device registration operation result.</returns>
    public async Task<DeviceRegistrationOperationResult> RegisterDeviceAfterDiscovery(string deviceId, DiscoveryType discoveryType, bool isAutoRegistrationRequired)
    {
        // Unlike RegisterDevice, this method can return null, both when no registration is needed
        // and when a case falls through the switch.
        try
        {
            _logger.LogDebug($"RegisterDeviceAfterDiscovery(): Device ID = {LogProtector.Hash(deviceId)}, discovery type = {discoveryType}, auto registration type = {isAutoRegistrationRequired}");

            // Without auto registration, only periodic discovery continues. For example,
            // DORDALIXSync with isAutoRegistrationRequired false returns null here, but with it
            // true it reaches the periodic branch below.
            if (!isAutoRegistrationRequired && discoveryType != DiscoveryType.Periodic)
            {
                _logger.LogDebug($"RegisterDeviceAfterDiscovery(): Registration is not required");
                return null;
            }

            DeviceRegistrationStatus registrationStatus = _registrationDataAccess.GetDeviceRegistrationStatus(deviceId);
            if (registrationStatus == null)
            {
                _logger.LogWarning("RegisterDeviceAfterDiscovery(): Unable to obtain registration status for device " + LogProtector.Hash(deviceId));
                return CreateOperationResult(OperationStatusInfo.InvalidDeviceId);
            }

            // Devices already registered through a device agent are never re-registered or updated
            // from discovery.
            if (registrationStatus.IsRegistered && registrationStatus.RegistrationType.IsDeviceAgent())
            {
                _logger.LogWarning("RegisterDeviceAfterDiscovery(): Device_AlreadyRegistered " + LogProtector.Hash(deviceId));
                return CreateOperationResult(OperationStatusInfo.Device_AlreadyRegistered);
            }

            // The discovery type splits into user-driven discoveries, which register only
            // unregistered devices, and periodic or sync discoveries, which refresh registered
            // devices and register new ones only when auto registration is on.
            switch (discoveryType)
            {
                case DiscoveryType.OnDemand:
                case DiscoveryType.Active:
                case DiscoveryType.DiscoveryWizard:
                case DiscoveryType.TaskRulesTask:
                case DiscoveryType.SingleDeviceReplacement:
                {
                    // An already registered device breaks out of the switch and falls to the error
                    // log and null result at the end of the method.
                    if (!registrationStatus.IsRegistered)
                    {
                        DeviceAdaptorParams deviceAdaptorParams = _deviceDataAccess.GetDeviceAdaptorParams(deviceId);

                        var deviceProperties = _deviceDataAccess.GetDeviceProperties(deviceId);
                        IDeviceController deviceController = DeviceController.GetController(deviceAdaptorParams);

                        //Polling Device Counter
                        await PollDeviceCountersAsync(deviceId, deviceAdaptorParams, deviceProperties, deviceController);

                        //Polling Device Alerts
                        await PollDeviceAlertsAsync(deviceId, deviceAdaptorParams, deviceProperties, deviceController);

                        _logger.LogDebug($"RegisterDeviceAfterDiscovery(): ManualDiscovery " + LogProtector.Hash(deviceId));

                        // The permission wait is always requested here, because this path runs
                        // only when IsRegistered is false.
                        var (operationStatus, registrationType) = await PerformDeviceRegistration(deviceId, registrationStatus.IsRegistered);
                        return CreateOperationResult(operationStatus, registrationType, RegistrationMethod.ManualDiscovery);
                    }

                    break;
                }

                case DiscoveryType.Periodic:
                case DiscoveryType.DORDALIXSync:
                case DiscoveryType.PeriodicIpv4MapDiscovery:
                {
                    // A registered device found by periodic discovery is not re-registered; only
                    // its legacy record is refreshed, and the result is reported as Legacy.
                    if (registrationStatus.IsRegistered)
                    {
                        _logger.LogDebug($"RegisterDeviceAfterDiscovery(): PeriodicDiscovery IsRegistered " + LogProtector.Hash(deviceId));

                        var operationStatus = await _tmmsIntegrationService.UpdateDeviceLegacyAsync(deviceId);
                        return CreateOperationResult(operationStatus, RegistrationType.Legacy, RegistrationMethod.ManualDiscovery);
                    }

                    // For DORDALIXSync and PeriodicIpv4MapDiscovery this flag is always true at
                    // this point because of the early return above, so only plain Periodic
                    // discovery can reach the log below.
                    if (isAutoRegistrationRequired)
                    {
                        DeviceAdaptorParams deviceAdaptorParams = _deviceDataAccess.GetDeviceAdaptorParams(deviceId);

                        var deviceProperties = _deviceDataAccess.GetDeviceProperties(deviceId);
                        IDeviceController deviceController = DeviceController.GetController(deviceAdaptorParams);

                        //Polling Device Counter
                        await PollDeviceCountersAsync(deviceId, deviceAdaptorParams, deviceProperties, deviceController);

                        //Polling Device Alerts
                        await PollDeviceAlertsAsync(deviceId, deviceAdaptorParams, deviceProperties, deviceController);

                        _logger.LogDebug($"RegisterDeviceAfterDiscovery(): PeriodicDiscovery isAutoRegistrationRequired " + LogProtector.Hash(deviceId));

                        var (operationStatus, registrationType) = await PerformDeviceRegistration(deviceId, registrationStatus.IsRegistered);
                        return CreateOperationResult(operationStatus, registrationType, RegistrationMethod.ManualDiscovery);
                    }

                    _logger.LogDebug($"RegisterDeviceAfterDiscovery(): Registration is not required for device {LogProtector.Hash(deviceId)} that discovered after periodic discovery (auto registration type = {isAutoRegistrationRequired})");

                    break;
                }

                default:
                {
                    // Other discovery types get Forbidden, and only when auto registration was
                    // requested, since without it they already returned null.
                    return CreateOperationResult(OperationStatusInfo.OperationStatusInfo_Forbidden);
                }
            }
        }
        catch (Exception exception)
        {
            _logger.SecureLogError(exception, $"RegisterDeviceAfterDiscovery(): Exception occurred during device registration");
            // Here the catch returns failure immediately, so the null result below is reached only
            // through a break in the switch.
            return CreateOperationResult(OperationStatusInfo.Device_RegistrationOrConfigurationFailed);
        }

        _logger.LogError("RegisterDeviceAfterDiscovery(): Registration hasn't been performed. Device ID = " + LogProtector.Hash(deviceId));
        return null;
    }

    /// <summary>
    /// Perform device registration
    /// </summary>
    /// <param name="deviceId">Device ID</param>
    /// <param name="isDeviceAlreadyRegistered">Device registration status</param>
    /// <param name="registrationSettings">Registration settings</param>
    /// <returns>Operation status and registration type tuple</returns>
    private async Task<Tuple<OperationStatusInfo, RegistrationType>> PerformDeviceRegistration(string deviceId, bool isDeviceAlreadyRegistered,
        RegistrationSettings registrationSettings = null)
    {
        // Get permissions for a device if necessary
        OperationStatusInfo permissionStatus = await GetDeviceRegistrationPermission(deviceId, isDeviceAlreadyRegistered);
        // Permission failures carry RegistrationType.Unknown and skip every data-store update
        // below.
        if (permissionStatus != OperationStatusInfo.Success)
        {
            return new Tuple<OperationStatusInfo, RegistrationType>(permissionStatus, RegistrationType.Unknown);
        }

        DeviceRegistrationResult registrationResult = null;
        RegistrationType registrationType = RegistrationType.Unknown; // Default value for an undefined type
            
        // Missing settings, or AsDordalixDevice false, always mean legacy registration regardless
        // of the agent version.
        DeviceConnectionModeSettings deviceConnectionModeSettings = _configurationDataAccess.GetValue<DeviceConnectionModeSettings>(RegistrationSettingsKey);
        if (deviceConnectionModeSettings == null || !deviceConnectionModeSettings.AsDordalixDevice)
        {
            registrationResult = await _tmmsIntegrationService.RegisterDeviceLegacyAsync(deviceId, registrationSettings);
            registrationType = RegistrationType.Legacy;
        }
        else
        {
            // From here the agent version reported for the device selects the registration call.
            var deviceAgentVersionSettings = _registrationDataAccess.GetDeviceAgentVersion(deviceId);
            switch (deviceAgentVersionSettings.DeviceAgentVersionSupport)
            {
                case DeviceAgentVersionSupport.NotSupported:
                    registrationResult = await _tmmsIntegrationService.RegisterDeviceLegacyAsync(deviceId, registrationSettings);
                    registrationType = RegistrationType.Legacy;
                    break;

                case DeviceAgentVersionSupport.Version1_0:
                    // AsManage is nullable, so null counts as manager mode here and sends the
                    // device to HTTP registration; only an explicit false falls back to legacy.
                    if (deviceConnectionModeSettings.AsDordalixDevice && deviceConnectionModeSettings.AsManage != false)
                    {
                        // Check DA settings
                        if (registrationSettings == null)
                        {
                            // Settings built from the gateway are not passed through
                            // DecryptPasswords in this branch, unlike the 1.2/1.3 and 1.4+
                            // branches.
                            registrationSettings = GetRegistrationSettings(deviceId, deviceConnectionModeSettings);
                        }

                        registrationResult = await _tmmsIntegrationService.RegisterDeviceHttpAsync(deviceId, registrationSettings);
                        registrationType = RegistrationType.AgentWsdl;
                    }
                    else
                    {
                        registrationResult = await _tmmsIntegrationService.RegisterDeviceLegacyAsync(deviceId, registrationSettings);
                        registrationType = RegistrationType.Legacy;
                    }
                    break;

                case DeviceAgentVersionSupport.Version1_2or1_3:
                    // An explicit monitor mode (AsManage false) cannot use agent registration for
                    // 1.2/1.3 agents, so they are registered as legacy.
                    if (deviceConnectionModeSettings.AsManage == false)
                    {
                        _logger.LogDebug($"PerformDeviceRegistration ConnectionMode is Monitor and Version1_2_or_1_3 start registering as Legacy");
                        registrationResult = await _tmmsIntegrationService.RegisterDeviceLegacyAsync(deviceId, registrationSettings);
                        registrationType = RegistrationType.Legacy;
                        break;
                    }
                    else
                    {
                        // Only settings built here from the gateway are decrypted; settings passed
                        // by the caller are used exactly as supplied.
                        if (registrationSettings == null)
                        {
                            registrationSettings = GetRegistrationSettings(deviceId, deviceConnectionModeSettings);
                            DecryptPasswords(registrationSettings);
                        }
                        registrationResult = await _tmmsIntegrationService.RegisterDeviceWsdlAsync(deviceId, registrationSettings);
                        registrationType = RegistrationType.AgentWsdl;
                        break;
                    }

                case DeviceAgentVersionSupport.Version1_4UpOrLater:
                    // Settings are built before the mode check because the connection mode read
                    // below comes from them. Caller-supplied settings must therefore carry
                    // DaSettings.Version14andLater.
                    if (registrationSettings == null)
                    {
                        registrationSettings = GetRegistrationSettings(deviceId, deviceConnectionModeSettings);
                        DecryptPasswords(registrationSettings);
                    }

                    // Monitor mode on a device that cannot register in monitor mode falls back to
                    // legacy; every other case uses WSDL registration.
                    if (!deviceAgentVersionSettings.IsDeviceSupportsMonitorRegistration && registrationSettings.DaSettings.Version14andLater.ConnectionMode == ConnectionModeEnum.Monitor)
                    {
                        _logger.LogDebug($"Device is not supports Manager mode start registering as Legacy");
                        registrationResult = await _tmmsIntegrationService.RegisterDeviceLegacyAsync(deviceId, registrationSettings);
                        registrationType = RegistrationType.Legacy;
                    }
                    else
                    {
                        registrationResult = await _tmmsIntegrationService.RegisterDeviceWsdlAsync(deviceId, registrationSettings);
                        // The registration type records the requested mode: monitor gives
                        // AgentMonitorWsdl, manager gives AgentWsdl.
                        registrationType = registrationSettings.DaSettings.Version14andLater.ConnectionMode == ConnectionModeEnum.Monitor
                            ? RegistrationType.AgentMonitorWsdl
                            : RegistrationType.AgentWsdl;
                    }
                    break;

                default:
                    break;
            }
        }

        // The store is updated before the registration info is read back, so the connection type
        // and brand used below reflect this registration.
        _registrationDataAccess.UpdateDeviceRegistrationStatus(registrationResult);

        DeviceRegistrationInfo updatedRegistrationInfo = _registrationDataAccess.GetDeviceRegistrationInfo(deviceId);
            
        // A non-null value from DetermineRegistrationType overrides the type chosen by the branch
        // above; null keeps the branch's type.
        registrationType = DetermineRegistrationType(deviceId, updatedRegistrationInfo) ?? registrationType;

        // Persists the final registration type together with the connection type reported by the
        // registration store.
        _syreVoDeviceDataAccess.UpdateDeviceInfo(deviceId, registrationType, updatedRegistrationInfo.ConnectionType);

        return new Tuple<OperationStatusInfo, RegistrationType>(registrationResult.OperationStatus, registrationType);
    }
    /// <summary>
    /// Polling Device Alerts
    /// </summary>
    /// <param name="deviceId"></param>
    /// <param name="deviceAdaptorParams"></param>
    /// <param name="deviceProperties"></param>
    /// <param name="deviceController"></param>
    /// <returns></returns>
    private async Task PollDeviceAlertsAsync(string deviceId, DeviceAdaptorParams deviceAdaptorParams, DeviceProperties deviceProperties, IDeviceController deviceController)
    {
        // Errors are logged and rethrown so the calling registration method stops before
        // registering.
        try
        {
            var alertsExtractor = new AlertsExtractor(deviceAdaptorParams.IpAddress, deviceController);
            var alertsResult = await alertsExtractor.ExtractPropertiesAsync(true);
            // A null extraction result is replaced by an empty alerts object so the merge and
            // update below still run.
            var alertsResultObj = alertsResult ?? new DeviceAlertsInfo();
            // Devices not identified by the store as this brand get extra virtual alerts derived
            // from the latest toner readings, merged against the alerts just read.
            if (!_deviceDataAccess.IsJalrovikDevice(deviceId))
            {
                //Add competitor alerts based on toner levels
                var tonersGateway = _deviceDataAccess.GetLatestTonersGateway(deviceId);
                var newAlerts = deviceController.GetMergedCompetitorVirtualAlerts(tonersGateway, alertsResultObj.Alerts);
                alertsResultObj.Alerts.AddRange(newAlerts.NewCurrentAlerts);
            }

            // The polling counter is incremented before the merge, so it counts the attempt even
            // if the update later throws.
            _pollingDataAccess.IncrementPollingAlerts(deviceId);

            // The device's current status from its properties is passed with the alerts; the two
            // out results are not needed here.
            _deviceWorkerService.MergeAndUpdateDeviceAlerts(deviceId, alertsResultObj, deviceProperties.BaseInfo.Status, out _, out _);
        }
        catch (Exception exception)
        {
            _logger.SecureLogError(exception, $"RegisterDevice(): Exception occurred during obtaining device alerts for device {deviceId:hash}");
            throw;
        }
    }
    /// <summary>
    /// Polling Device Counters
    /// </summary>
    /// <param name="deviceId"></param>
    /// <param name="deviceAdaptorParams"></param>
    /// <param name="deviceProperties"></param>
    /// <param name="deviceController"></param>
    /// <returns></returns>
    private async Task PollDeviceCountersAsync(string deviceId, DeviceAdaptorParams deviceAdaptorParams, DeviceProperties deviceProperties, IDeviceController deviceController)
    {
        try
        {
            // The color capability from the device properties is passed to the extractor; a null
            // result is turned into an exception so it is handled like any other polling failure.
            var counters = await new GatewayCountersExtractor(deviceId, deviceAdaptorParams.IpAddress, deviceController, deviceAdaptorParams, deviceProperties.Capability.IsColor, false).ExtractPropertiesAsync(true);
            if (counters == null)
            {
                throw new Exception($"Unable to obtain counters for device");
            }

            // The brand check here uses the adaptor parameters, while alert polling asks the
            // device store. Other devices are stored only when the controller confirms its counter
            // poll succeeded.
            if (deviceAdaptorParams.IsJalrovikDevice())
            {
                _pollingDataAccess.IncrementPollingCounters(deviceId);
                _deviceWorkerService.UpdateDeviceCountersGateway(deviceId, counters);
            }
            else if (deviceController?.MpsCountersPolledSuccessfuly() == true)
            {
                _pollingDataAccess.IncrementPollingCounters(deviceId);
                _deviceWorkerService.UpdateDeviceCountersGateway(deviceId, counters);
            }
            else
            {
                // A failed counter poll on such a device is only logged and does not stop
                // registration, unlike a null extraction result, which throws.
                _logger.SecureLogError($"Unsuccessful counter polling");
            }
        }
        catch (Exception exception)
        {
            // Rethrown after logging, so RegisterDevice and RegisterDeviceAfterDiscovery skip
            // registration and report failure.
            _logger.SecureLogError(exception, $"RegisterDevice(): Exception occurred during obtaining device counters for device {deviceId:hash}");
            throw;
        }
    }

    /// <summary>
    /// Determine registration type (ConnectionType not NotSpecified or JALROVIK)
    /// </summary>
    /// <param name="deviceId">Device ID</param>
    /// <param name="registrationInfo">Registration info</param>
    /// <returns><see cref="RegistrationType"/> or null if connection type is unknown or Jalrovik</returns>
    private RegistrationType? DetermineRegistrationType(string deviceId, DeviceRegistrationInfo registrationInfo)
    {
        // The status is read again from the store, after PerformDeviceRegistration has written the
        // new result. An unregistered device forces Unknown, overriding the branch's type.
        if (!_registrationDataAccess.GetDeviceRegistrationStatus(deviceId).IsRegistered)
        {
            return RegistrationType.Unknown;
        }

        // Command center connection types map straight to RegistrationType.JALROVIK.
        if (registrationInfo.ConnectionType == ConnectionType.CommandCenter ||
            registrationInfo.ConnectionType == ConnectionType.CommandCenterRx)
        {
            return RegistrationType.JALROVIK;
        }

        if (!string.Equals(registrationInfo.BrandName, JALROVIK_BRANDNAME, StringComparison.OrdinalIgnoreCase))
        {
            return RegistrationType.JALROVIK;
        }

        // Null tells the caller to keep the type chosen during registration.
        return null;
    }

    /// <summary>
    /// Decrypts in place each password that is present and non-empty, so calling it twice on the
    /// same settings would decrypt already-plain values.
    /// </summary>
    private void DecryptPasswords(RegistrationSettings registrationSettings)
    {
        if (!string.IsNullOrEmpty(registrationSettings?.ManagerCredentials?.Password))
        {
            registrationSettings.ManagerCredentials.Password = _encryptor.Decrypt(registrationSettings.ManagerCredentials.Password);
        }

        if (!string.IsNullOrEmpty(registrationSettings?.DaSettings?.ProxySettings?.Password))
        {
            registrationSettings.DaSettings.ProxySettings.Password = _encryptor.Decrypt(registrationSettings.DaSettings.ProxySettings.Password);
        }

        if (!string.IsNullOrEmpty(registrationSettings?.DaSettings?.Version11AndEarlier?.CommandCenterCredentials?.Password))
        {
            registrationSettings.DaSettings.Version11AndEarlier.CommandCenterCredentials.Password = _encryptor.Decrypt(registrationSettings.DaSettings.Version11AndEarlier.CommandCenterCredentials.Password);
        }
    }

    /// <summary>
    /// Maps AsManage to a mode: true gives Manager, false gives Monitor, and null (the case logged
    /// below) defaults to Manager.
    /// </summary>
    private ConnectionModeEnum GetConnectionModeEnum(DeviceConnectionModeSettings settings)
    {
        if (settings.AsManage != null)
        {
            return !settings.AsManage.Value ? ConnectionModeEnum.Monitor : ConnectionModeEnum.Manager;
        }

        _logger.LogDebug($"{nameof(GetConnectionModeEnum)} settings.AsManage.Value is false return manager");
        return ConnectionModeEnum.Manager;
    }

    /// <summary>
    /// Get registration settings from gateway
    /// </summary>
    /// <returns>RegistrationSettings</returns>
    private RegistrationSettings GetRegistrationSettings(string deviceId, DeviceConnectionModeSettings settings)
    {
        // Builds registration settings from the gateway's stored details, for use when the caller
        // supplies none. Passwords are copied as stored, still encrypted, so callers that need
        // plain values call DecryptPasswords afterwards.
        var gwSettings = _gatewayDataAccess.GetGatewayInfo();
        // Manager credentials are left null when no gateway username is set, which
        // DecryptPasswords tolerates through its null checks.
        var registrationSettings = new RegistrationSettings
        {
            AccessCode = gwSettings.AccessCode,
            ManagerCredentials = string.IsNullOrEmpty(gwSettings.UserName) ? null : new ManagerCredentials { Password = gwSettings.Password, Username = gwSettings.UserName },
            DaSettings = new DaSettings
            {
                ProxySettings = GetRegistrationProxySettings(deviceId),
                Version14andLater = new DaSettings14andLater
                {
                    ConnectionMode = GetConnectionModeEnum(settings),
                }
            }
        };
        return registrationSettings;
    }

    /// <summary>
    /// Create typical operation result
    /// </summary>
    /// <param name="operationStatus">Operation state</param>
    /// <param name="registrationType">Device registration type</param>
    /// <param name="registrationMethod">Device registration method</param>
    /// <returns>Device registration operation result</returns>
    private DeviceRegistrationOperationResult CreateOperationResult(OperationStatusInfo operationStatus,
        RegistrationType? registrationType = null, RegistrationMethod? registrationMethod = null)
    {
        // Failure paths omit the type and method, so both stay null in the result.
        return new DeviceRegistrationOperationResult
        {
            OperationStatus = operationStatus,
            RegistrationType = registrationType,
            RegistrationMethod = registrationMethod,
        };
    }

    /// <summary>
    /// Public so proxy settings can also be generated outside registration; an empty deviceId
    /// selects the multi-device creator in GetPrePopulatedProxyCreator.
    /// </summary>
    public SyreVo.Utility.DomainModel.DeviceRegistration.ProxySettings GetRegistrationProxySettings(string deviceId)
    {
        var gwConnSettings = _gatewayDataAccess.GetGatewayConnectionModel();
        // Without a gateway connection model no proxy settings are produced, and the registration
        // settings carry a null proxy.
        if (gwConnSettings == null)
        {
            _logger.LogDebug($"{nameof(GetRegistrationProxySettings)} Could not get current gateway connection model");
            return null;
        }

        // Only the host and port are formatted for the log, which marks them as secure.
        var proxyAddress = $"{gwConnSettings.Proxy?.Host}:{gwConnSettings.Proxy?.Port}";
        _logger.SecureLogDebug($"{nameof(GetRegistrationProxySettings)} Current gateway connection model: SPC = {gwConnSettings.SinglePointCommunication:secure}, Type - {gwConnSettings.Type:secure}, Proxy - {proxyAddress:secure}");

        var proxyCreator = GetPrePopulatedProxyCreator(deviceId, gwConnSettings);
        if (proxyCreator == null)
        {
            return null;
        }

        //get deviceProxySettings based on Url
        Utility.DomainModel.DeviceRegistration.ProxySettings registrationProxySettings;
        // Single-point communication and a proxy connection type give four combinations, each with
        // its own pre-population method on the creator.
        if (gwConnSettings.SinglePointCommunication)
        {
            registrationProxySettings = gwConnSettings.Type == Utility.DomainModel.GWSetup.Enum.DORDALIXConnectionType.Proxy
                ? proxyCreator.PrePopulateForSinglePointAndProxy()
                : proxyCreator.PrePopulateForSinglePoint();
        }
        else
        {
            registrationProxySettings = gwConnSettings.Type == Utility.DomainModel.GWSetup.Enum.DORDALIXConnectionType.Proxy
                ? proxyCreator.PrePopulateForProxy()
                : proxyCreator.PrePopulate();
        }

        if (registrationProxySettings != null)
        {
            // The generated settings are logged serialized and marked hidden.
            _logger.SecureLogDebug($"{nameof(GetRegistrationProxySettings)} Generated proxy settings: {JsonHelpers.Serialize(registrationProxySettings):hidden}");
        }

        return registrationProxySettings;
    }

    /// <summary>
    /// Chooses the proxy settings builder by agent version. Version 1.0 agents and calls without a
    /// device ID use the 1.1-or-earlier creator; all other versions use the 1.2-or-later creator
    /// seeded with the device's stored proxy settings.
    /// </summary>
    private PrePopulatedProxyCreator GetPrePopulatedProxyCreator(string deviceId, Utility.DomainModel.GWSetup.ConnectionModel gwConnSettings)
    {
        if (string.IsNullOrEmpty(deviceId))
        {
            _logger.LogDebug($"{nameof(GetPrePopulatedProxyCreator)} for multiple devices");
            return new V1_1OrEarlierProxyCreator(gwConnSettings);
        }

        var deviceAgentVersionSupport = _registrationDataAccess.GetDeviceAgentVersion(deviceId).DeviceAgentVersionSupport;
        _logger.LogDebug($"{LogProtector.Hash(deviceId)} agent version: {deviceAgentVersionSupport}");

        if (deviceAgentVersionSupport == DeviceAgentVersionSupport.Version1_0)
        {
            return new V1_1OrEarlierProxyCreator(gwConnSettings);
        }

        // The stored device proxy settings may be null; they are handed to the creator as they are
        // and logged only when present.
        SyreVo.Utility.DomainModel.DeviceRegistration.ProxySettings deviceProxySettings = _syreVoDeviceDataAccess.GetDeviceProxySettings(deviceId);
        if (deviceProxySettings != null)
        {
            _logger.LogDebug($"{nameof(GetPrePopulatedProxyCreator)} Proxy settings retrieved from device: " + LogProtector.Protect(JsonHelpers.Serialize(deviceProxySettings)));
        }

        return new V1_2OrLaterProxyCreator(gwConnSettings, deviceProxySettings);
    }

    /// <summary>
    /// Already registered devices skip the permission gate entirely and get Success at once.
    /// </summary>
    private async Task<OperationStatusInfo> GetDeviceRegistrationPermission(string deviceId, bool isDeviceAlreadyRegistered)
    {
        if (!isDeviceAlreadyRegistered)
        {
            // The time limit is measured from this first attempt with wall-clock time, across all
            // waits.
            DateTime startGettingPermissionsTime = DateTime.Now;
            DeviceRegistrationPermission permission;
            do
            {
                // Checked at the start of each attempt. With 2-second waits and instant store
                // calls, that is at most about 900 attempts before 30 minutes pass and the failure
                // is returned.
                if (DateTime.Now - startGettingPermissionsTime > TimeSpan.FromMinutes(30))
                {
                    _logger.LogError("PerformDeviceRegistration(): It took more than 30 minutes to get permissions to register device " + LogProtector.Hash(deviceId));
                    return OperationStatusInfo.Device_RegistrationOrConfigurationFailed;
                }

                permission = _registrationDataAccess.GetPermissionToStartDeviceRegistration(deviceId);
                _logger.LogDebug("PerformDeviceRegistration(): Obtained permission to register device " + LogProtector.Hash(deviceId) + ": " + permission.ToString());

                // Only HaveToWait loops; every other permission returns at once with its mapped
                // status.
                switch (permission)
                {
                    case DeviceRegistrationPermission.Granted:
                        return OperationStatusInfo.Success;

                    case DeviceRegistrationPermission.Device_DoesntExist:
                        _logger.LogDebug("PerformDeviceRegistration(): Device " + LogProtector.Hash(deviceId) + " can't be registered: unable to find the device");
                        return OperationStatusInfo.Device_Deleted;

                    case DeviceRegistrationPermission.Limit_reached:
                        _logger.LogDebug("PerformDeviceRegistration(): Device " + LogProtector.Hash(deviceId) + " can't be registered: limit reached");
                        return OperationStatusInfo.GW_MaxDevicesReached;

                    case DeviceRegistrationPermission.HaveToWait:
                        _logger.LogDebug("PerformDeviceRegistration(): Need to wait other operations in order to register device " + LogProtector.Hash(deviceId));
                        // The break leaves only the switch, so the loop repeats the timeout check
                        // and asks for permission again after this delay.
                        await Task.Delay(2000);
                        break;

                    case DeviceRegistrationPermission.GeneralFailure:
                        _logger.LogDebug("PerformDeviceRegistration(): Device " + LogProtector.Hash(deviceId) + " can't be registered: unable to get permission");
                        return OperationStatusInfo.Device_RegistrationOrConfigurationFailed;

                    default:
                        _logger.LogDebug($"PerformDeviceRegistration(): Device {LogProtector.Hash(deviceId)} can't be registered: obtained unknown permission: {permission}");
                        return OperationStatusInfo.OperationStatusInfo_BadRequest;
                }
            }
            while (permission != DeviceRegistrationPermission.Granted);

            _logger.LogDebug("PerformDeviceRegistration(): Device " + LogProtector.Hash(deviceId) + " can be registered");
        }
        else
        {
            _logger.LogDebug("PerformDeviceRegistration(): Device " + LogProtector.Hash(deviceId) + " is already registered. No need to get permissions: it can be re-registered");
        }

        return OperationStatusInfo.Success;
    }
}
