/*
 * Exposes the polling settings over HTTP under polling-service/settings and executes the poll
 * operations that are dispatched to this worker. A PUT stores the new settings and reschedules
 * every polling job through the service. Each poll operation's boolean outcome from PollAsync is
 * mapped to an execution result.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using OBROVIK.Service.Polling.Services;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.DomainModel.Polling;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Worker.Base.Controllers;
using OBROVIK.Worker.Base.Models;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;

namespace OBROVIK.Service.Polling.Controllers
{
    [Route("polling-service")]
    [UnhandledExceptionFilter(typeof(PollingController))]
    public class PollingController : WorkerDependendController<PollingController>
    {
        private readonly PollingService _service;

        public PollingController(IRequestContainer requestContainer, PollingService service, ILogger<PollingController> logger) : base(requestContainer, logger)
        {
            _service = service;
        }

        [HttpGet("settings")]
        public IActionResult GetSettings()
        {
            return Json(_service.GetSettings());
        }

        [HttpPut("settings")]
        public IActionResult ModifySettings([FromBody] ModifyPollingSettingsRequest request)
        {
            _service.SetSettings(request);
            // Answers 200 with no body only after the jobs were rescheduled with the new
            // frequencies.
            return Ok();
        }

        protected override async Task<OperationExecutionResult> ExecuteRequestedOperationAsync(OperationDetails operationDetails, OperationProgressUpdateAsyncCallback progress)
        {
            // The target is the device id, and the operation type selects counters, consumables or
            // alerts inside PollAsync.
            bool polled = await _service.PollAsync(operationDetails.Target, operationDetails.OperationType);
            // Any false from PollAsync, including an exception it caught, is reported as
            // CompletedFailed with DeviceUnreachable. ContinueTargetExecutionChain is set in both
            // cases.
            return new OperationExecutionResult
            {
                Status = polled ? OperationExecutionStatus.ExecutedSuccessfuly : OperationExecutionStatus.CompletedFailed,
                StatusInfo = polled ? OperationStatusInfo.OperationSuccessful : OperationStatusInfo.DeviceUnreachable,
                ContinueTargetExecutionChain = true
            };
        }
    }
}
