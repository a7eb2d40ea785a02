/*
 * Runs device operations handed to the worker. ExecuteRequestedOperationAsync picks a handler by
 * operation type, and each handler checks its input and then delegates to IDeviceWorkerService.
 * The service reports progress as integers through a Func<int, Task>. The controller wraps the
 * framework's progress callback so that only values defined in OperationProgressState are passed
 * on. Bad input yields a CompletedFailed result with ValidationFailed and
 * ContinueTargetExecutionChain set, while an unknown operation type yields DefinitionNotFound with
 * IgnoreRetrySettings set.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Worker.Base.Controllers;
using OBROVIK.Worker.Base.Models;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Worker.Device.Service.Abstract;

namespace SyreVo.Worker.Device.Controllers
{
    /// <summary>
    /// The self-referencing constraint makes ILogger&lt;T&gt; use the concrete derived controller
    /// type as its category instead of this generic base.
    /// </summary>
    public class DeviceWorkerController<T> : WorkerDependendController<T> where T : DeviceWorkerController<T>
    {
        #region Private members
        /// <summary>
        /// Shared by all three handlers and assigned once in the constructor.
        /// </summary>
        private readonly IDeviceWorkerService _service;
        #endregion

        #region Construction
        public DeviceWorkerController(IRequestContainer requestContainer,
            IDeviceWorkerService service,
            ILogger<T> logger) : base(requestContainer, logger)
        {
            this._service = service;
        }
        #endregion

        #region Override WorkerDependendController
        /// <summary>
        /// Called by the base class. It returns the chosen handler's result unchanged, so status,
        /// retry and chain flags come from the handler or the service.
        /// </summary>
        protected async override Task<OperationExecutionResult> ExecuteRequestedOperationAsync(OperationDetails operationDetails, OperationProgressUpdateAsyncCallback operationProgressUpdateCallback)
        {
            // Target is logged only through LogProtector.Hash, and the start time is local time
            // with milliseconds.
            logger.LogDebug("ExecuteRequestedOperation() OperationType={0}; Target={1}; TargetType={2}, StartTime={3}", operationDetails.OperationType, LogProtector.Hash(operationDetails.Target), operationDetails.TargetType, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));

            OperationExecutionResult result;

            switch (operationDetails.OperationType)
            {
                // Communication settings come from the JSON in Parameters, while the other two
                // operations use Target as the device id.
                case OBROVIK.Utility.DomainModel.Service.OperationType.UpdateDeviceCommunicationSettings:
                    result = await UpdateCommunicationSettingsAsync(operationDetails.Parameters, operationProgressUpdateCallback);
                    break;
                case OBROVIK.Utility.DomainModel.Service.OperationType.HandleTonerLevelChangedEvent:
                    result = await HandleTonerLevelChangedEventAsync(operationDetails.Target, operationProgressUpdateCallback);
                    break;
                case OBROVIK.Utility.DomainModel.Service.OperationType.RefreshDeviceListData:
                    result = await RefreshDeviceListDataAsync(operationDetails.Target, operationProgressUpdateCallback);
                    break;
                // Returns directly and skips the completion log below. The failure carries
                // DefinitionNotFound with IgnoreRetrySettings, rather than the ValidationFailed
                // used by the handlers.
                default:
                    logger.LogDebug(string.Format("No matching operation type found for OperationType = {0}", operationDetails.OperationType));
                    return new OBROVIK.Worker.Base.Models.OperationExecutionResult()
                    {
                        Status = OperationExecutionStatus.CompletedFailed,
                        StatusInfo = OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatusInfo.DefinitionNotFound,
                        IgnoreRetrySettings = true
                    };
            }

            logger.LogDebug(string.Format("ExecuteRequestedOperation device properties operation={0}", operationDetails.OperationType));

            return result;            
        }
        #endregion

        #region Private methods        
        /// <summary>
        /// Rejects a null or empty device id before any service call. Otherwise it returns the
        /// service result as is and forwards the service's integer progress values through
        /// UpdateOperationProgressAsync.
        /// </summary>
        private async Task<OperationExecutionResult> HandleTonerLevelChangedEventAsync(string deviceId, OperationProgressUpdateAsyncCallback operationProgressUpdateCallback)
        {
            logger.SecureLogDebug($"HandleNotificationEvent(): Toner level changed handler triggered for {deviceId:hash}");
            if (string.IsNullOrEmpty(deviceId))
            {
                // All three handlers use this validation-failure shape: CompletedFailed,
                // ValidationFailed and ContinueTargetExecutionChain set to true.
                return new OperationExecutionResult()
                {
                    ContinueTargetExecutionChain = true,
                    Status = OperationExecutionStatus.CompletedFailed,
                    StatusInfo = OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatusInfo.ValidationFailed,                    
                };
            }

            return await _service.HandleTonerLevelChangedEventAsync(deviceId, async (x) => {
                await UpdateOperationProgressAsync(x, operationProgressUpdateCallback);                
            });
        }               

        /// <summary>
        /// parameters is a JSON string deserialised into UpdateCommunnicationSettingsModel. When
        /// that yields null, the method returns ValidationFailed without reporting any progress.
        /// </summary>
        private async Task<OperationExecutionResult> UpdateCommunicationSettingsAsync(string parameters, OperationProgressUpdateAsyncCallback operationProgressUpdateCallback)
        {
            logger.LogDebug("Updating communication settings. Items: " + LogProtector.Protect(parameters));

            var settings = OBROVIK.Utility.Communication.Helpers.JsonHelpers.CreateFromJsonString<UpdateCommunnicationSettingsModel>(parameters);
            if (settings == null)
            {
                return new OperationExecutionResult()
                {
                    ContinueTargetExecutionChain = true,
                    Status = OperationExecutionStatus.CompletedFailed,
                    StatusInfo = OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatusInfo.ValidationFailed,
                };
            }

            // Progress is bracketed: Processing is sent before the service call and Completed
            // after it, whatever status the service result carries. Any progress values from the
            // service arrive in between.
            await operationProgressUpdateCallback(new OperationProgressDetails() { Progress = OperationProgressState.Processing });
            var result = await _service.UpdateCommunicationSettingsAsync(settings, async (x) => {
                await UpdateOperationProgressAsync(x, operationProgressUpdateCallback);
            });            
            logger.LogDebug($"Updating communication settings executed. Status: {result}");
            await operationProgressUpdateCallback(new OperationProgressDetails() { Progress = OperationProgressState.Completed});

            return result;
        }

        /// <summary>
        /// The int is cast to OperationProgressState, so it is used as an enum value rather than a
        /// percentage. Enum.IsDefined filters out numbers that are not declared members, and such
        /// updates are silently dropped.
        /// </summary>
        private async Task UpdateOperationProgressAsync(int percent, OperationProgressUpdateAsyncCallback operationProgressUpdateCallback)
        {
            if (System.Enum.IsDefined(typeof(OperationProgressState), percent))
            {
                await operationProgressUpdateCallback(
                    new OperationProgressDetails()
                    {
                        Progress = (OperationProgressState)percent 
                    }
                );
            }
        }       
        
        /// <summary>
        /// Same flow as HandleTonerLevelChangedEventAsync: an empty device id fails validation,
        /// otherwise the service result is returned with progress forwarded.
        /// </summary>
        private async Task<OperationExecutionResult> RefreshDeviceListDataAsync(string deviceId, OperationProgressUpdateAsyncCallback operationProgressUpdateCallback)
        {
            logger.SecureLogDebug($"RefreshDeviceListData(): Toner level changed handler triggered for {deviceId:hash}");
            if (string.IsNullOrEmpty(deviceId))
            {
                return new OperationExecutionResult()
                {
                    ContinueTargetExecutionChain = true,
                    Status = OperationExecutionStatus.CompletedFailed,
                    StatusInfo = OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatusInfo.ValidationFailed,
                };
            }

            return await _service.RefreshDeviceListDataAsync(deviceId, async (x) => {
                await UpdateOperationProgressAsync(x, operationProgressUpdateCallback);
            });
        }
        #endregion
    }
}
