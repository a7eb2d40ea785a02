/*
 * Posts a device's counter readings to a remote service and turns the outcome into an
 * OperationStatusInfo. Post loads the device's counters gateway and rejects it when it is missing
 * or expired. It then builds a request with a constructor chosen per device, stamps the device ID
 * and the counters' added time, and sends it using the client, settings and proxy fields inherited
 * from BaseTmmsIntegrationService. Every failure is mapped to a status value instead of being
 * thrown to the caller.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.DistinguishableLogging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.DomainModel.TaskManager.Util;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.TmmsIntegration;
using SyreVo.Worker.EvriZa.Services.Abstract;
using SyreVo.Worker.EvriZa.Services.Counters;
using SyreVo.Worker.EvriZa.Services.Helpers;

namespace SyreVo.Worker.EvriZa.Services
{
    public sealed class TmmsIntegrationCountersService : BaseTmmsIntegrationService, ITmmsIntegrationCountersService
    {
        /// <summary>
        /// The logger is resolved from the IoC container only when _logger is first read, not when
        /// the service is created.
        /// </summary>
        private readonly Lazy<ILogger<TmmsIntegrationCountersService>> _lazyLogger
            = IoC.Instance().GetLazy<ILogger<TmmsIntegrationCountersService>>();
        private ILogger<TmmsIntegrationCountersService> _logger => _lazyLogger.Value;

        public async Task<OperationStatusInfo> Post(string deviceId)
        {
            try
            {
                _logger.SecureLogError($"PostCounters({LogProtector.Hash(deviceId)}) in CountersService");

                var deviceCountersGateway = _obrovikDeviceDataAccess.GetDeviceCountersGateway(deviceId);

                // A null gateway means there is no counter data for this device, so it returns
                // Device_NotSupportedDataForRemoteService, which is distinct from the expired case
                // below.
                if (deviceCountersGateway == null)
                {
                    _logger.LogError("Cannot create request Request is null " + LogProtector.Hash(deviceId));
                    _logger.DistinguishableDordalixLogging("PostCounters " + LogProtector.Hash(deviceId) + " Cannot find counters", "");
                    return OperationStatusInfo.Device_NotSupportedDataForRemoteService;
                }

                // Expired counters are never posted; the caller gets
                // Device_InvalidDataForRemoteService and the logged update time.
                if (deviceCountersGateway.IsExpired())
                {
                    _logger.SecureLogError($"PostCounters({deviceId:hash}): Counters are expired, update datetime = {deviceCountersGateway.GetUpdateDateTime()}");
                    return OperationStatusInfo.Device_InvalidDataForRemoteService;
                }

                // The constructor is picked by device ID, so the request layout can differ per
                // device; Construct fills the request from the gateway's counter data.
                var request = PostRequestConstructorFactory.GetPostRequestConstructor(deviceId)
                    .Construct(deviceCountersGateway);

                // Device ID and time are set after construction, so the posted values come from
                // the deviceId argument and gateway.Added whatever the constructor put there.
                request.AllCounterDetails.DeviceId = deviceId;
                request.AllCounterDetails.Time = DateTimeUtil.DateTimeToMilliSec(deviceCountersGateway.Added);

                _logger.SecureLogError($"PostCounters(): Device ID = '{deviceId:hash}'. Post counters model: {request:json-hidden} which was added {deviceCountersGateway.Added}");

                var isPosted = await _clinet.PostCounters(request, deviceId, _settings.AccessTokenRequest, _proxy);

                _logger.SecureLogError($"PostCounters The device post counter status for deviceId:{deviceId:hash} is {isPosted}");
                
                // A false result from the client maps to DefaultMachineFailure, the same status an
                // unexpected exception produces.
                return isPosted ? OperationStatusInfo.Success : OperationStatusInfo.DefaultMachineFailure;
            }
            catch (DeviceNotRegisteredException)
            {
                // This catch sits before the general Exception catch so an unregistered device
                // gets its own status instead of DefaultMachineFailure.
                _logger.SecureLogError($"PostCounters The device post counter status for deviceId:{deviceId:hash} is Device_NotRegisteredInRemoteService");
                return OperationStatusInfo.Device_NotRegisteredInRemoteService;
            }
            catch (Exception exception)
            {
                // Any other exception, including ones from the gateway lookup or request
                // construction, is logged and becomes DefaultMachineFailure rather than
                // propagating.
                _logger.SecureLogError(exception, $"PostCounters(): Exception occured during posting counters");
                _logger.DistinguishableDordalixLogging("PostCounters Occurred exception " + LogProtector.Hash(deviceId), "");
                return OperationStatusInfo.DefaultMachineFailure;
            }
        }
    }
}
