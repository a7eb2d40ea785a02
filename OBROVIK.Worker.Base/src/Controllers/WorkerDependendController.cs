/*
 * Gives worker controllers one POST endpoint, "operations/execute", which passes the posted
 * OperationDetails and the subclass's ExecuteRequestedOperationAsync to the shared
 * IRequestContainer and returns its result as JSON. The self-referencing type parameter T gives
 * the logger its category.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using OBROVIK.Worker.Base.Models;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;

namespace OBROVIK.Worker.Base.Controllers
{
    /// <summary>
    /// Base of the worker controllers: an operation handed over by the task manager ("operations/execute" under the
    /// worker's route) runs through ExecuteRequestedOperationAsync.
    /// </summary>
    public abstract class WorkerDependendController<T> : Controller where T : WorkerDependendController<T>
    {
        protected readonly IRequestContainer requestContainer;

        protected readonly ILogger<T> logger;

        protected WorkerDependendController(IRequestContainer requestContainer, ILogger<T> logger)
        {
            this.requestContainer = requestContainer;
            this.logger = logger;
        }

        [HttpPost("operations/execute")]
        public async Task<IActionResult> ExecuteOperation([FromBody] OperationDetails operationDetails)
        {
            // The progress callback handed on completes at once and does nothing, so progress an
            // operation reports goes no further than this call.
            var result = await requestContainer.Execute(operationDetails, ExecuteRequestedOperationAsync, progress => Task.CompletedTask);
            return Json(result);
        }

        protected abstract Task<OperationExecutionResult> ExecuteRequestedOperationAsync(OperationDetails operationDetails, OperationProgressUpdateAsyncCallback progress);
    }
}
