/*
 * Runs one worker operation against a single device whose id is the operation Target. A
 * settings-update operation goes straight to the legacy update call. Alert, counter and consumable
 * posts go through one service obtained from the factory, and that same service then records the
 * post outcome. The resulting status info is finally mapped to an execution status, where Ok and
 * the skipped-post statuses count as success and every other status counts as an error.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.Controllers;
using OBROVIK.Worker.Base.Models;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;
using SyreVo.Utility.DomainModel.TmmsIntegration;
using SyreVo.Worker.EvriZa.Services.Abstract;
using OBROVIK.Utility.Common.DistinguishableLogging;

namespace SyreVo.Worker.EvriZa.Controllers
{
    /// <summary>
    /// Class TmmsIntegrationWorkerController.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <seealso cref="OBROVIK.Worker.Base.Controllers.WorkerDependendController{T}" />
    public class TmmsIntegrationWorkerController<T> : WorkerDependendController<T> where T : TmmsIntegrationWorkerController<T>
    {
        ITmmsIntegrationServiceFactory _tmmsIntegrationServiceFactory { get { return _lazyTmmsIntegrationServiceFactory.Value; } }
        /// <summary>
        /// The Lazy defers resolving the factory from the IoC container until an operation first
        /// reads _tmmsIntegrationServiceFactory.
        /// </summary>
        Lazy<ITmmsIntegrationServiceFactory> _lazyTmmsIntegrationServiceFactory = IoC.Instance().GetLazy<ITmmsIntegrationServiceFactory>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TmmsIntegrationWorkerController{T}"/> class.
        /// </summary>
        /// <param name="requestContainer">The request container.</param>
        /// <param name="logger">The logger.</param>
        public TmmsIntegrationWorkerController(IRequestContainer requestContainer, ILogger<T> logger) : base(requestContainer, logger)
        {
        }

        /// <summary>
        /// Executes the requested operation.
        /// </summary>
        /// <param name="operationDetails">The operation details.</param>
        /// <param name="progress">The progress.</param>
        /// <returns>OperationExecutionResult.</returns>
        protected override async Task<OperationExecutionResult> ExecuteRequestedOperationAsync(OperationDetails operationDetails, OperationProgressUpdateAsyncCallback progress)
        {
            // Target is passed through LogProtector.Hash before logging, while Parameters are
            // written as given.
            logger.LogDebug($"ExecuteRequestedOperation() started for {operationDetails.OperationType}, Parameters={operationDetails.Parameters}, Target={LogProtector.Hash(operationDetails.Target)}");
            string deviceId = operationDetails.Target;
            OperationExecutionResult operationResult = new OperationExecutionResult();

            // A null or empty Target skips every service call, including UpdatePostResultAsync,
            // and the status chosen here lands in the error branch below.
            if (String.IsNullOrEmpty(operationDetails.Target))
            {
                operationResult.StatusInfo = OperationStatusInfo.DeviceObjectIsNotInitializedOrUndefined;
            }
            else
            {

                // This path neither parses Parameters nor calls UpdatePostResultAsync.
                if (operationDetails.OperationType == OperationType.TMMS_DEVICE_SETTINGS_UPDATE)
                {
                    operationResult.StatusInfo = await _tmmsIntegrationServiceFactory.CreateTmmsIntegrationService().UpdateDeviceLegacyAsync(deviceId);
                }
                else
                {
                    // Parameters are deserialized for every non-update operation, even one that
                    // falls through to the default case.
                    PostRequestOrigin postRequestOrigin = JsonHelpers.CreateFromJsonString<PostRequestOrigin>(operationDetails.Parameters);
                    // The same instance is kept so the post and the result recording below go
                    // through one service.
                    var tmmsService = _tmmsIntegrationServiceFactory.CreateTmmsIntegrationService();

                    switch (operationDetails.OperationType)
                    {
                        case OperationType.TMMS_POST_ALERTS:
                            operationResult.StatusInfo = await tmmsService.PostAlertsAsync(deviceId, postRequestOrigin);
                            break;
                        case OperationType.TMMS_POST_COUNTERS:
                            operationResult.StatusInfo = await tmmsService.PostCountersAsync(deviceId, postRequestOrigin);
                            break;
                        case OperationType.TMMS_POST_CONSUMABLES:
                            operationResult.StatusInfo = await tmmsService.PostConsumablesAsync(deviceId, postRequestOrigin);
                            break;
                        // An unrecognized operation type still has its status passed to
                        // UpdatePostResultAsync and ends as StoppedOrSuspendedWithErrors.
                        default:
                            operationResult.StatusInfo = OperationStatusInfo.OperationNotPerformedOperationIsDisabled;
                            break;
                    }
                    // Runs after every post branch, so failed and skipped posts are recorded as
                    // well as successful ones.
                    await tmmsService.UpdatePostResultAsync(deviceId, operationDetails.OperationType, operationResult.StatusInfo);
                }
            }

            // For example, if PostAlertsAsync returns DevicePostWasSkippedNoAlerts, the skip is
            // logged with the hashed target and the operation is still reported as
            // ExecutedSuccessfuly.
            if (operationResult.StatusInfo == OperationStatusInfo.Ok ||
                operationResult.StatusInfo == OperationStatusInfo.DevicePostWasSkippedNoSiteData ||
                operationResult.StatusInfo == OperationStatusInfo.DevicePostWasSkippedNoDeviceData ||
                operationResult.StatusInfo == OperationStatusInfo.DevicePostWasSkippedNoAlerts)
            {
                if (operationResult.StatusInfo != OperationStatusInfo.Ok)
                    logger.DistinguishableDordalixLogging($"Post was skipped for Target={LogProtector.Hash(operationDetails.Target)} because: {operationResult.StatusInfo}", "");
                operationResult.Status = OperationExecutionStatus.ExecutedSuccessfuly;
            }
            else
            {
                // Reached by every other status, including DeviceObjectIsNotInitializedOrUndefined
                // and OperationNotPerformedOperationIsDisabled.
                operationResult.Status = OperationExecutionStatus.StoppedOrSuspendedWithErrors;
            }
            return operationResult;
        }
    }
}
