/*
 * Recomputes polling frequencies from the current device count and sends them to the polling
 * service only when they differ from what that service currently reports. Each frequency comes
 * from a getter object that maps the device count to an interval. The polling service's endpoint
 * is looked up through the registry client for both the GET and the PUT.
 * UpdateSmartPollingIntervals catches and logs every exception, so a failed lookup or request
 * leaves the remote settings as they were and the caller sees no error.
 */
using System;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.DomainModel.Polling;
using SyreVo.Service.Gateway.PollingInterval;
using SyreVo.Service.Gateway.PollingInterval.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using OBROVIK.Utility.Communication.Routes;
using SyreVo.DataAccess.Data.Abstract;
using OBROVIK.Utility.Communication.Helpers;


namespace SyreVo.Service.Gateway.Service
{
    public class PollingIntervalUpdator: IPollingIntervalUpdator
    {
        private readonly IGatewayDataAccess _dataAccess;
        private readonly ILogger _logger;
        private readonly IRegistryClient _registryClient;

        /// <summary>
        /// Counter and toner-level frequencies both come from _ccIntervalGetter, so they are always
        /// equal.
        /// </summary>
        private PollingIntervalGetterBase _alertIntervalGetter = new AlertPollingIntervalGetter();
        private PollingIntervalGetterBase _deviceInfoIntervalGetter = new DevicePropertyPollingIntervalGetter();
        private PollingIntervalGetterBase _ccIntervalGetter = new CounterConsumablePollingIntervalGetter();

        /// <summary>
        /// Each dependency is checked for null before any field is assigned, so a half-built
        /// instance cannot exist.
        /// </summary>
        public PollingIntervalUpdator(IGatewayDataAccess dataAccess, IRegistryClient registryClient, ILogger<IPollingIntervalUpdator> logger)
        {
            if (dataAccess == null)
                throw new ArgumentNullException("data access");

            if (logger == null)
                throw new ArgumentNullException("logger");

            if (registryClient == null)
                throw new ArgumentNullException("registryClient");

            _dataAccess = dataAccess;
            _logger = logger;
            _registryClient = registryClient;
        }

        public void UpdateSmartPollingIntervals()
        {
            try
            {
                _logger.LogDebug("UpdateSmartPollingIntervals()");

                var devicesCount = _dataAccess.GetDevicesCount();

                _logger.LogDebug(string.Format("UpdateSmartPollingIntervals(): {0} of devices found", devicesCount));

                ModifyPollingSettingsRequest request = new ModifyPollingSettingsRequest();
                request.AlertsFrequency = _alertIntervalGetter.Get(devicesCount);
                request.CounterFrequency = _ccIntervalGetter.Get(devicesCount);
                request.TonerLevelFrequency = _ccIntervalGetter.Get(devicesCount);
                request.DeviceInformationFrequency = _deviceInfoIntervalGetter.Get(devicesCount);
                // UsbDeviceInfoFreq is fixed at 10 and is not part of AreEqual, so a difference in
                // that value alone never triggers a PUT.
                request.UsbDeviceInfoFreq = 10;

                PollingSettingsResult r = GetPollingIntervals();
                // If the GET returns null, AreEqual throws, and the catch below logs it without
                // sending anything.
                if (AreEqual(r, request) == false)
                {
                    _logger.LogDebug(string.Format("UpdateSmartPollingIntervals(): Alert = [{0}, counter&consumable = [{1}], deviceInfo = [{2}]",
                        request.AlertsFrequency, request.CounterFrequency, request.DeviceInformationFrequency));
                    PostPollingIntervals(request);
                }
            }
            catch (Exception e)
            {
                _logger.LogError("Exception thrown in UpdateSmartPollingIntervals():" + e);
            }
        }

        /// <summary>
        /// Compares only the alert, counter, toner-level and device-information frequencies.
        /// </summary>
        private bool AreEqual(PollingSettingsResult existed, ModifyPollingSettingsRequest request)
        {
            return (existed.AlertsFrequency == request.AlertsFrequency &&
                    existed.CounterFrequency == request.CounterFrequency &&
                    existed.TonerLevelFrequency == request.TonerLevelFrequency &&
                    existed.DeviceInformationFrequency == request.DeviceInformationFrequency);
        }

        private PollingSettingsResult GetPollingIntervals()
        {
            // Blocks the calling thread on Result until the polling service answers.
            return PostHelper.GetRequest<PollingSettingsResult>(GetPollingSettingUrl()).Result;
        }

        private void PostPollingIntervals(ModifyPollingSettingsRequest request)
        {
            PostHelper.PutRequest<ModifyPollingSettingsRequest>(GetPollingSettingUrl(), request);
        }

        private string GetPollingSettingUrl()
        {
            // Resolves the polling service endpoint through the registry again on every call,
            // blocking on Result, and builds the "settings" route under that endpoint.
            return PollingRoutes.TaskRouteHelper(_registryClient.GetService(OBROVIK.Utility.DomainModel.Service.ServiceName.Polling).Result.ServiceEndpoint.ToString(), "settings", null);
        }
    }
}
