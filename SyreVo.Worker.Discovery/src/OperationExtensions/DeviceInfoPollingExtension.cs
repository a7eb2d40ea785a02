/*
 * Polls one target device for its proxy settings and its WSD connection, stores each result, and
 * reports one sub-result per step. ExecuteLogicAsync first resolves the adaptor parameters for the
 * target and builds a controller from them. It then runs the proxy poll and the WSD poll in
 * separate try blocks, so a failure in one still lets the other run and be reported. Services are
 * read through Lazy fields on first use. CreateResult turns the proxy step's status into a
 * Completed or Failed entry.
 */
using KDM.AccessDevice.DeviceController;
using KDM.Service.Device.Filters;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.Abstract;
using OBROVIK.Worker.Base.Models;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Worker.Device.Service.Abstract;
using SyreVo.Worker.Discovery.Extractors;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace SyreVo.Worker.Discovery.OperationExtensions
{
    public class DeviceInfoPollingExtension : OperationExtension
    {   
        /// <summary>
        /// Each service is held in a Lazy, and its Value is read only when the matching property
        /// below is first used.
        /// </summary>
        private readonly Lazy<ILogger<DeviceInfoPollingExtension>> lazyLog = IoC.Instance().GetLazy<ILogger<DeviceInfoPollingExtension>>();

        private readonly Lazy<IDeviceWorkerService> lazyGwDeviceWorkerService = IoC.Instance().GetLazy<IDeviceWorkerService>();
        private readonly Lazy<IDeviceDataAccess> _lazyDeviceDataAccess = IoC.Instance().GetLazy<IDeviceDataAccess>();
        /// <summary>
        /// A plain instance owned by this extension, not taken from the container.
        /// </summary>
        private DeviceAdaptorParamsProvider _deviceAdaptorParamsProvider = new DeviceAdaptorParamsProvider();
        private ILogger<DeviceInfoPollingExtension> logger => lazyLog.Value;
        private IDeviceWorkerService gwWorkerService => lazyGwDeviceWorkerService.Value;
        private IDeviceDataAccess _deviceDataAccess => _lazyDeviceDataAccess.Value;

        /// <summary>
        /// Both operation types run the same ExecuteLogicAsync path, and nothing in it branches on
        /// which type was requested.
        /// </summary>
        public override OperationType[] ExtendedOperations => new OperationType[] { OperationType.OperationTypeGetGWDeviceInfo, OperationType.OperationTypeGetDeviceInfoForDevice};

        protected override async Task<IEnumerable<SubOperationDetailedJSONResult>> ExecuteLogicAsync(OperationDetails operationDetails, OperationExecutionResult extendedOperationResult, Action<OperationProgressDetails> operationProgressUpdateCallback)
        {
            var result = new List<SubOperationDetailedJSONResult>();

            // This and the controller creation sit outside any try, so a failure here leaves
            // ExecuteLogicAsync as an exception instead of becoming a sub-result.
            var deviceAdaptorParams = await _deviceAdaptorParamsProvider.GetAdaptorParamsAsync(operationDetails.Target);
            var generalDevice = DeviceController.GetController(deviceAdaptorParams);

            try
            {
                var proxy = await new DeviceProxyExtractor(generalDevice).ExtractAsync();
                // Reached only when extraction returned, so settings are stored only after a
                // successful poll.
                gwWorkerService.UpdateProxySettings(operationDetails.Target, proxy);
                result.Add(CreateResult(OperationStatusInfo.OperationSuccessful));
            }
            catch (NotSupportedException)
            {
                // A device without proxy support is logged as a warning, not an error, but
                // CreateResult still marks its sub-result Failed, with Reason
                // OperationNotSupported.
                logger.LogWarning($"ExecuteLogic(): Device {LogProtector.Hash(operationDetails.Target)} doesn't support proxy settings");
                result.Add(CreateResult(OperationStatusInfo.OperationNotSupported));
            }
            catch (Exception ex)
            {
                // The target is passed through LogProtector.Hash so the log does not carry the raw
                // target value.
                logger.SecureLogError(ex, $"ExecuteLogic(): Error occured during polling proxy settings from device {LogProtector.Hash(operationDetails.Target)}");
                result.Add(CreateResult(OperationStatusInfo.UnknownError));
            }

            //Storing WSD connection settings
            try
            {
                // The WSD extractor gets a new AdaptorParams built from deviceAdaptorParams, plus
                // model and brand names, rather than the controller used for the proxy step, and
                // runs synchronously.
                var wsdConnection = new WsdConnectionExtractor(
                                        deviceAdaptorParams.BaseModelName, 
                                        deviceAdaptorParams.BrandName, 
                                        new KDM.AccessDevice.DeviceController.Core.Adaptors.AdaptorParams(deviceAdaptorParams)
                                        ).Extract();

                _deviceDataAccess.UpdateWsdConnection(operationDetails.Target, wsdConnection);

                // Built inline because CreateResult always names its entry "Poll device proxy".
                result.Add(new SubOperationDetailedJSONResult
                {
                    Name = $"Poll WSD connection",
                    Result = OperationStatus.OperationStatusCompleted,
                    Reason = OperationStatusInfo.OperationSuccessful
                });
            }
            catch (Exception ex)
            {
                logger.SecureLogError(ex, $"ExecuteLogic(): Error occured during polling wsdConnection from device {LogProtector.Hash(operationDetails.Target)}");
                result.Add(new SubOperationDetailedJSONResult
                {
                    Name = $"Poll WSD connection",
                    Result = OperationStatus.OperationStatusFailed,
                    Reason = OperationStatusInfo.UnknownError
                });
            }

            // Each try/catch adds exactly one entry, so the list holds two entries here: proxy
            // first, then WSD.
            return result;

        }

        /// <summary>
        /// Creating sub operation result of extension
        /// </summary>
        /// <param name="statusInfo"></param>
        /// <returns></returns>
        private SubOperationDetailedJSONResult CreateResult(OperationStatusInfo statusInfo)
        {
            // Only OperationSuccessful yields Completed. For example, OperationNotSupported gives
            // Result Failed with Reason OperationNotSupported, so callers can still tell it apart
            // from UnknownError.
            return new SubOperationDetailedJSONResult()
            {
                Name = "Poll device proxy",
                Result = statusInfo == OperationStatusInfo.OperationSuccessful ? OperationStatus.OperationStatusCompleted : OperationStatus.OperationStatusFailed, //Operation status : sucess / failed
                Reason = statusInfo
               
            };
        }
    }
}
