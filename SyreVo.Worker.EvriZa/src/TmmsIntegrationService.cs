/*
 * Coordinates device registration and the posting of alerts, counters and consumables for one
 * device. Collaborators come from the IoC container through Lazy fields and are read on first use.
 * Init must run before other calls because it hands the base class's _settings and _proxy to the
 * sub-services. Each registration path calls its device service and looks up the registered group
 * only on Success; the legacy path also posts configuration and all three data kinds. Every data
 * post first passes GetPrePostStatusAsync, whose status also decides whether UpdatePostResultAsync
 * records an outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

using Microsoft.Extensions.Logging;

using SyreVo.DataAccess.Data;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.DomainModel.AccessToken;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.TmmsIntegration;
using SyreVo.Worker.EvriZa.Services.Abstract;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;

using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Routes;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;


using SyreVo.Service.Gateway.DORDALIXSync;

using OBROVIK.Utility.Common.DistinguishableLogging;

namespace SyreVo.Worker.EvriZa.Services
{
    public class TmmsIntegrationService : BaseTmmsIntegrationService, ITmmsIntegrationService
    {
        #region Fields

        /// <summary>
        /// Each Lazy's value is created on the first read of Value through the matching property
        /// below, not when the service is constructed.
        /// </summary>
        private readonly Lazy<ILogger<TmmsIntegrationService>> _lazyLogger = IoC.Instance().GetLazy<ILogger<TmmsIntegrationService>>();
        private readonly Lazy<ITmmsIntegrationLegacyDeviceService> _lazyLegacyDeviceService = IoC.Instance().GetLazy<ITmmsIntegrationLegacyDeviceService>();
        private readonly Lazy<ITmmsIntegrationWsdlDeviceService> _lazyWsdlDeviceService = IoC.Instance().GetLazy<ITmmsIntegrationWsdlDeviceService>();
        private readonly Lazy<ITmmsIntegrationHttpDeviceService> _lazyHttpDeviceService = IoC.Instance().GetLazy<ITmmsIntegrationHttpDeviceService>();
        private readonly Lazy<ITmmsIntegrationAlertsService> _lazyAlertService = IoC.Instance().GetLazy<ITmmsIntegrationAlertsService>();
        private readonly Lazy<ITmmsIntegrationCountersService> _lazyCountersService = IoC.Instance().GetLazy<ITmmsIntegrationCountersService>();
        private readonly Lazy<ITmmsIntegrationConsumablesService> _lazyConsumablesService = IoC.Instance().GetLazy<ITmmsIntegrationConsumablesService>();

        private ILogger<TmmsIntegrationService> _logger => _lazyLogger.Value;
        private ITmmsIntegrationLegacyDeviceService _legacyDeviceService => _lazyLegacyDeviceService.Value;
        private ITmmsIntegrationWsdlDeviceService _wsdlDeviceService => _lazyWsdlDeviceService.Value;
        private ITmmsIntegrationHttpDeviceService _httpDeviceService => _lazyHttpDeviceService.Value;
        private ITmmsIntegrationAlertsService _alertService => _lazyAlertService.Value;
        private ITmmsIntegrationCountersService _countersService => _lazyCountersService.Value;
        private ITmmsIntegrationConsumablesService _consumablesService => _lazyConsumablesService.Value;

        #endregion // Fields

        /// <summary>
        /// Instances are created by TmmsIntegrationServiceFactory, which calls Init right after
        /// construction.
        /// </summary>
        internal TmmsIntegrationService()
        {
        }

        /// <summary>
        /// base.Init runs before _settings and _proxy are passed on. Only the legacy, alert,
        /// counters and consumables services receive them here; the WSDL and HTTP device services
        /// are not initialised by this method.
        /// </summary>
        public void Init()
        {
            base.Init();
            _legacyDeviceService.Init(_settings, _proxy);
            _alertService.Init(_settings, _proxy);
            _countersService.Init(_settings, _proxy);
            _consumablesService.Init(_settings, _proxy);
        }
        
        #region Public Methods

        /// <summary>
        /// The group name is fetched before any data is posted. Each post's status is passed to
        /// UpdatePostResultAsync, but the returned result carries only the registration status. On
        /// any non-Success registration the group name is null and nothing is posted.
        /// </summary>
        public async Task<DeviceRegistrationResult> RegisterDeviceLegacyAsync(string deviceId, RegistrationSettings registrationSettings = null)
        {
            _logger.LogDebug($"RegisterDeviceLegacy(): Register device with ID = {deviceId.Hash()}");
            OperationStatusInfo postDeviceResult = await _legacyDeviceService.Post(deviceId, registrationSettings);
            _logger.LogDebug($"RegisterDeviceLegacy(): Device registration result: device ID = {deviceId.Hash()}; result = {postDeviceResult}");

            if (postDeviceResult == OperationStatusInfo.Success)
            {
                string dordalixGroupName = await GetRegisteredDeviceGroup(deviceId);

                // Does not really matter whether data posting fails (so it will be done again. Such behaviour is taken from Job Manager.
                await _legacyDeviceService.PostDeviceConfiguration(deviceId);

                // IsRegistration makes PostAlertsAsync leave out notification settings. It also
                // makes GetPrePostStatusAsync skip the local registration check, so posting is not
                // blocked before the group is stored.
                PostRequestOrigin details = new PostRequestOrigin { IsRegistration = true };
                var result = await PostAlertsAsync(deviceId, details);
                await UpdatePostResultAsync(deviceId, OperationType.PostAlerts, result);

                result = await PostCountersAsync(deviceId, details);
                await UpdatePostResultAsync(deviceId, OperationType.PostCounters, result);

                result = await PostConsumablesAsync(deviceId, details);
                await UpdatePostResultAsync(deviceId, OperationType.PostConsumables, result);

                return new DeviceRegistrationResult(deviceId, postDeviceResult, dordalixGroupName);
            }
            else
            {
                return new DeviceRegistrationResult(deviceId, postDeviceResult, null);
            }
        }

        /// <summary>
        /// Unlike the legacy path, no configuration or data is posted after registration; only the
        /// group name is looked up on Success.
        /// </summary>
        public async Task<DeviceRegistrationResult> RegisterDeviceHttpAsync(string deviceId, RegistrationSettings registrationSettings)
        {
            _logger.LogDebug($"RegisterDeviceHttp(): Register device with ID = {deviceId.Hash()}");
            OperationStatusInfo operationStatus = await _httpDeviceService.RegisterDeviceAsync(deviceId, registrationSettings);
            _logger.LogDebug($"RegisterDeviceHttp(): Device registration result: device ID = {deviceId.Hash()}; result = {operationStatus}");

            if (operationStatus != OperationStatusInfo.Success)
            {
                return new DeviceRegistrationResult(deviceId, operationStatus, null);
            }

            string deviceGroup = await GetRegisteredDeviceGroup(deviceId);
            return new DeviceRegistrationResult(deviceId, operationStatus, deviceGroup);
        }

        public async Task<DeviceRegistrationResult> RegisterDeviceWsdlAsync(string deviceId, RegistrationSettings registrationSettings)
        {
            _logger.LogDebug($"RegisterDeviceWsdl(): Register device with ID = {deviceId.Hash()}");
            OperationStatusInfo operationStatus = await _wsdlDeviceService.RegisterDeviceAsync(deviceId, registrationSettings);
            _logger.LogDebug($"RegisterDeviceWsdl(): Device registration result: device ID = {deviceId.Hash()}; result = {operationStatus}");

            if (operationStatus != OperationStatusInfo.Success)
            {
                return new DeviceRegistrationResult(deviceId, operationStatus, null);
            }

            string deviceGroup = await GetRegisteredDeviceGroup(deviceId);
            return new DeviceRegistrationResult(deviceId, operationStatus, deviceGroup);
        }

        /// <summary>
        /// Skip statuses and DeviceNotRegisteredUnderCurrentAgent leave the stored result
        /// untouched. Success stores true, and any other status (for example Error or
        /// ConnectionError) stores false. Operation types other than the three cases are ignored.
        /// </summary>
        public async Task UpdatePostResultAsync(string deviceId, OperationType operationType, OperationStatusInfo postResult)
        {
            // In case in PrePost status for operation was returned we should not update 'last post result' because last posting try was not made.
            if (postResult == OperationStatusInfo.SuccessPrePostAlertsStatus 
                || postResult == OperationStatusInfo.SuccessPrePostCountersStatus
                || postResult == OperationStatusInfo.SuccessPrePostConsumablesStatus
                || postResult == OperationStatusInfo.DeviceNotRegisteredUnderCurrentAgent)
            {
                return;
            }

            bool postSucceeded = postResult == OperationStatusInfo.Success;
            switch (operationType)
            {
                case OperationType.PostAlerts:
                    _dataAccess.UpdatePostAlertResult(deviceId, postSucceeded);
                    break;
                case OperationType.PostCounters:
                    _dataAccess.UpdatePostCountersResult(deviceId, postSucceeded);
                    break;
                case OperationType.PostConsumables:
                    _dataAccess.UpdatePostConsumableResult(deviceId, postSucceeded);
                    break;
            }
        }
        
        /// <summary>
        /// Passes the legacy service's status straight through, logging it with the hashed device
        /// ID.
        /// </summary>
        public async Task<OperationStatusInfo> UpdateDeviceLegacyAsync(string deviceId)
        {
            _logger.LogDebug($"UpdateDeviceLegacy(): Trace device properties for device with ID = {deviceId.Hash()}");
            OperationStatusInfo operationResult = await _legacyDeviceService.Update(deviceId);
            _logger.LogDebug($"UpdateDeviceLegacy(): Trace device properties result: device ID = {deviceId.Hash()}; result = {operationResult}");
            return operationResult;
        }

        /// <summary>
        /// Settings are read from the gateway property JSON only when details is null or marks
        /// neither registration nor restart. If that JSON is null, settings stays null and Post
        /// receives null. The settings are loaded before the pre-post check, so they are read even
        /// when the post is then skipped.
        /// </summary>
        public async Task<OperationStatusInfo> PostAlertsAsync(string deviceId, PostRequestOrigin details)
        {
            _logger.LogDebug($"PostAlerts({deviceId.Hash()}). Started");

            NotificationSetting settings = null;
            if(details == null || (!details.IsRegistration && !details.IsRestart))
            {
                // Send notification settings if this is Post Alerts action which is not performed on registration or restart

                _logger.LogDebug($"PostAlerts({deviceId.Hash()}). Including notification settings.");

                IGatewayDataAccess gatewayDataAccess = IoC.Instance().Get<IGatewayDataAccess>();
                string settingsJson = gatewayDataAccess.GetGatewayPropertiesJson(SyncConstants.NotificationSettingsPropertyName);

                if (settingsJson != null)
                {
                    settings = OBROVIK.Utility.Communication.Helpers.JsonHelpers.CreateFromJsonString<NotificationSetting>(settingsJson);
                }
            }

            var statusCode = await GetPrePostStatusAsync(deviceId, OperationType.PostAlerts, details);

            // Any status other than Success, skip statuses included, is returned unchanged without
            // calling the alert service.
            if (statusCode == OperationStatusInfo.Success)
            {
                statusCode = await _alertService.Post(deviceId, settings);
            }

            _logger.LogDebug($"PostAlerts({deviceId.Hash()}) Finished with status {statusCode}");
            return statusCode;
        }

        /// <summary>
        /// Follows the same gate-then-post flow as alerts, without notification settings.
        /// </summary>
        public async Task<OperationStatusInfo> PostCountersAsync(string deviceId, PostRequestOrigin details)
        {
            _logger.SecureLogError($"Start posting counters for device {deviceId:hash}");
            OperationStatusInfo statusCode = await GetPrePostStatusAsync(deviceId, OperationType.PostCounters, details);

            _logger.SecureLogError($"PrePost status for counters posting: {statusCode}");

            if (statusCode == OperationStatusInfo.Success)
            {
                statusCode = await _countersService.Post(deviceId);
            }

            _logger.SecureLogError($"Finished posting counters for device {deviceId:hash} with status {statusCode}");

            return statusCode;
        }

        public async Task<OperationStatusInfo> PostConsumablesAsync(string deviceId, PostRequestOrigin details)
        {
            _logger.SecureLogError($"Start posting consumables for device {deviceId:hash}");
            OperationStatusInfo statusCode = await GetPrePostStatusAsync(deviceId, OperationType.PostConsumables, details);

            _logger.SecureLogError($"PrePost status for consumables posting: {statusCode}");

            if (statusCode == OperationStatusInfo.Success)
            {
                statusCode = await _consumablesService.Post(deviceId);
            }

            _logger.SecureLogError($"Finished posting consumables for device {deviceId:hash} with status: {statusCode}");

            return statusCode;
        }

        /// <summary>
        /// The device is looked up by exact string match in the agent's device list. If it is
        /// absent, the device is deleted and DeviceNotRegisteredUnderCurrentAgent is returned. Any
        /// exception, including one from the registry lookup in DeleteDevice, yields
        /// ConnectionError without a deletion being confirmed.
        /// </summary>
        public async Task<OperationStatusInfo> GetAgentRegistrationStatusAsync(string deviceId)
        {
            try
            {
                IEnumerable<DeviceListEntry> devicesToBeRegistered = await _gatewayService.GetAgentDevices();
                if (devicesToBeRegistered.Any(x => x.DeviceId == deviceId))
                {
                    return OperationStatusInfo.Success;
                }

                _logger.LogDebug($"ExecuteRequestedOperation(): Device {deviceId.Hash()} is not registered under current agent.");
                DistinguishableLoggingExtension.DistinguishableDordalixLogging(_logger, $"GetAgentRegistrationStatus Target={deviceId.Hash()}.  Device is not registered under current agent. It will be deleted", "");
                DeleteDevice(deviceId);
                return OperationStatusInfo.DeviceNotRegisteredUnderCurrentAgent;
            }
            catch(Exception ex)
            {
                _logger.SecureLogWarning(ex, $"GetAgentRegistrationStatus(): Error occurred upon receiving device agent registration status");
                DistinguishableLoggingExtension.DistinguishableDordalixLogging(_logger, $"GetAgentRegistrationStatus Target={deviceId.Hash()}.  Error occurred upon receiving device agent registration status. Connection error", "Check connection");
               
                return OperationStatusInfo.ConnectionError;
            }
        }

        /// <summary>
        /// The registry lookup sits outside the try, so its exceptions reach the caller. Failures
        /// of the delete request itself are logged and swallowed. The call blocks until the request
        /// completes.
        /// </summary>
        public void DeleteDevice(string deviceId)
        {
            var serverAddress = IoC.Instance().Get<IRegistryClient>().GetService(ServiceName.NetGatewayService).Result.ServiceEndpoint.ToString();
            string url = DeviceRoutes.DeleteDeleteDevices(serverAddress);

            try
            {
                OBROVIK.Utility.Communication.Helpers.PostHelper.DeleteRequestParams(url, new Tuple<string, string>("deviceIds", deviceId)).Wait();
                _logger.LogDebug($"DeleteDevice(): {deviceId.Hash()} was successfully deleted.");
            }
            catch (Exception ex)
            {
                _logger.SecureLogWarning(ex, $"DeleteDevice(): Error occurred upon deletion of device {deviceId.Hash()}");
            }
        }

        /// <summary>
        /// Uses the ClientId and token request from _settings, so Init must have run first; the
        /// client's boolean result is returned as is.
        /// </summary>
        public async Task<bool> PostDiscoveredDevicesInfoAsync(DiscoveredDevicesRequest discoveredDevicesRequest)
        {
            return await _clinet.PostDiscoveredDevicesInfo(_settings.AccessTokenRequest.ClientId
                , discoveredDevicesRequest
                , _settings.AccessTokenRequest
                , _proxy);
        }

        #endregion // Public Methods

        #region Private Methods

        /// <summary>
        /// Starts from Success and may replace it with a type-specific skip status or Error. It
        /// then, unless this is a registration, checks local registration. The result is Success
        /// only when data should be posted.
        /// </summary>
        private async Task<OperationStatusInfo> GetPrePostStatusAsync(string deviceId, OperationType operationType, PostRequestOrigin details)
        {
            OperationStatusInfo statusCode = OperationStatusInfo.Success;

            switch (operationType)
            {
                case OperationType.PostAlerts:
                    try
                    {
                        IDeviceAlertDataAccess deviceAlertDataAccess = IoC.Instance().Get<IDeviceAlertDataAccess>();
                        DateTime? lastPostAlertTime = deviceAlertDataAccess.GetLastAlertPostingTimeOfCurrentDevice(deviceId);
                        bool postAlertsNeeded;

                        // A device whose alerts were never posted always needs posting; otherwise
                        // the data access decides from the last posting time.
                        if (lastPostAlertTime == null)
                        {
                            postAlertsNeeded = true;
                        }
                        else
                        {
                            postAlertsNeeded = deviceAlertDataAccess.IsPostAlertsNeeded(deviceId, lastPostAlertTime.Value);
                        }

                        if (postAlertsNeeded == false)
                        {
                            statusCode = OperationStatusInfo.SuccessPrePostAlertsStatus;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Error is not a skip status, so the local registration check below still
                        // runs and may replace Error with DeviceNotRegisteredUnderCurrentAgent.
                        statusCode = OperationStatusInfo.Error;
                        _logger.SecureLogError(ex, $"Unexpected exception while getting pre-post status for alerts ({deviceId:hash})");
                    }
                    break;

                case OperationType.PostCounters:
                    try
                    {
                        DateTime? lastCountersValueAdded = _obrovikDeviceDataAccess.GetLastCountersValueAddedOfCurrentDevice(deviceId);
                        DateTime? lastPostCountersTime = _obrovikDeviceDataAccess.GetLastCountersPostingTimeOfCurrentDevice(deviceId);
                        // Posting is skipped only if counters were posted before and that post is
                        // later than the newest added value. For example, a post at 10:05 after a
                        // value at 10:00 skips, while a value at 10:10 or exactly 10:05 posts. A
                        // null lastCountersValueAdded makes the lifted comparison false, so
                        // posting proceeds.
                        if (lastPostCountersTime != null && lastPostCountersTime > lastCountersValueAdded)
                        {
                            statusCode = OperationStatusInfo.SuccessPrePostCountersStatus;
                        }
                    }
                    catch (Exception ex)
                    {
                        statusCode = OperationStatusInfo.Error;
                        _logger.SecureLogError(ex, $"Unexpected exception while getting pre-post status for counters ({deviceId:hash})");
                    }
                    break;

                case OperationType.PostConsumables:
                    try
                    {
                        DateTime? lastConsumablesValueAdded = _obrovikDeviceDataAccess.GetLastConsumablesValueAddedOfCurrentDevice(deviceId);
                        DateTime? lastPostConsumablesTime = _obrovikDeviceDataAccess.GetLastConsumablesPostingTimeOfCurrentDevice(deviceId);
                        // Same rule as counters: a null last value or a value added at or after
                        // the last post leads to posting.
                        if (lastPostConsumablesTime != null && lastPostConsumablesTime > lastConsumablesValueAdded)
                        {
                            statusCode = OperationStatusInfo.SuccessPrePostConsumablesStatus;
                        }
                    }
                    catch (Exception ex)
                    {
                        statusCode = OperationStatusInfo.Error;
                        _logger.SecureLogError(ex, $"Unexpected exception while getting pre-post status for consumables ({deviceId:hash})");
                    }
                    break;
            }

            _logger.LogDebug($"GetPrePostStatus({deviceId.Hash()}) Last {operationType} data diversity check returned {statusCode}");
            
            // This log covers skip statuses and Error. A device found unregistered below is logged
            // separately.
            if (statusCode != OperationStatusInfo.Success)
            {
                DistinguishableLoggingExtension.DistinguishableDordalixLogging(_logger, $"Post should be skipped for Target={deviceId.Hash()} because Last {operationType} data diversity check returned {statusCode}", "");
            }

            // Runs when the status is Success or Error and the call is not a registration (details
            // null counts as not a registration).
            if (statusCode != OperationStatusInfo.SuccessPrePostAlertsStatus
                && statusCode != OperationStatusInfo.SuccessPrePostCountersStatus
                && statusCode != OperationStatusInfo.SuccessPrePostConsumablesStatus
                && (details == null || details.IsRegistration == false))
            {
                _logger.LogDebug($"GetPrePostStatus({deviceId.Hash()}) Checking DORDALIX and local database registration statuses");
                // Don't check DORDALIX status if this is registration as status update (PostConstantConfiguration and PostAlerts) is performed before device group is deleted 

                DeviceRegistrationInfo deviceRegistrationInfo = _deviceRegistrationDataAccess.GetDeviceRegistrationInfo(deviceId);
                // A missing registration record and an empty group name are treated alike.
                // DeviceNotRegisteredUnderCurrentAgent then makes UpdatePostResultAsync leave the
                // stored result unchanged.
                if (string.IsNullOrEmpty(deviceRegistrationInfo?.GroupName))
                {
                    statusCode = OperationStatusInfo.DeviceNotRegisteredUnderCurrentAgent;

                    DistinguishableLoggingExtension.DistinguishableDordalixLogging(_logger, $"Post should be skipped for Target={deviceId.Hash()} because Device isn't registered locally", "");
                    _logger.LogDebug($"GetPrePostStatus({deviceId.Hash()}) Device isn't registered locally");
                }
            }

            return statusCode;
        }
        #endregion // Private Methods
    }
}
