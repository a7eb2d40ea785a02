/*
 * Runs operation requests for this process with at most eight executing at once, then runs the
 * extensions that an IoC-resolved IOperationExtensionFactory lists for the operation type. The
 * private constructor leaves Instance as the one object serving as both worker engine and request
 * container. StartWorkerEngine only supplies the logger; Execute also works before it, logging
 * nothing while the logger is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.Abstract;
using OBROVIK.Worker.Base.Models;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;
using OBROVIK.Worker.Manager.Abstract;

namespace OBROVIK.Worker.Manager
{
    /// <summary>
    /// Runs the operations that the task manager hands to the worker controllers of this process (at most MaxWorkers at once),
    /// each followed by the operation extensions registered for its type.
    /// </summary>
    public sealed class ServiceRequestWorkerManager : IWorkerManager, IRequestContainer
    {
        private const int MaxWorkers = 8;

        /// <summary>
        /// Counts free slots; a ninth concurrent Execute waits asynchronously until one of the
        /// eight running calls releases.
        /// </summary>
        private readonly SemaphoreSlim workers = new SemaphoreSlim(MaxWorkers);

        private ILogger<IWorkerManager> logger;

        public static ServiceRequestWorkerManager Instance { get; } = new ServiceRequestWorkerManager();

        private ServiceRequestWorkerManager()
        {
        }

        public void StartWorkerEngine(ILogger<IWorkerManager> logger)
        {
            this.logger = logger;
            logger?.LogInformation($"Worker engine started ({MaxWorkers} workers)");
        }

        public async Task<OperationExecutionResult> Execute(OperationDetails operationDetails, Func<OperationDetails, OperationProgressUpdateAsyncCallback, Task<OperationExecutionResult>> execute, OperationProgressUpdateAsyncCallback progress)
        {
            await workers.WaitAsync();
            try
            {
                logger?.LogDebug($"Operation {operationDetails.OperationType} started");
                // A null result from the worker is turned into Failed, so the extensions and the
                // log line always get a result to read.
                OperationExecutionResult result = await execute(operationDetails, progress) ?? new OperationExecutionResult { Status = OperationExecutionStatus.Failed };
                var extensionFactory = IoC.Instance()?.Get<IOperationExtensionFactory>();
                var subResults = new List<SubOperationDetailedJSONResult>();
                // With no IoC container, no factory or no extensions for the type, the loop runs
                // zero times. Extension results are gathered only to log their count; the result
                // returned is the worker's.
                foreach (OperationExtension extension in extensionFactory?.GetOperationExtensions(operationDetails.OperationType) ?? Enumerable.Empty<OperationExtension>())
                {
                    subResults.AddRange(await extension.ExecuteAsync(operationDetails, result, p => progress(p)) ?? Enumerable.Empty<SubOperationDetailedJSONResult>());
                }
                logger?.LogDebug($"Operation {operationDetails.OperationType} finished: {result.Status} {result.StatusInfo}, {subResults.Count} extension results");
                return result;
            }
            catch (Exception e)
            {
                // Any exception, from the worker or from an extension, replaces the result with a
                // plain Failed one.
                logger?.LogError(e, $"Operation {operationDetails.OperationType} failed");
                return new OperationExecutionResult { Status = OperationExecutionStatus.Failed };
            }
            finally
            {
                // WaitAsync sits outside the try, so Release runs only for a slot that was
                // actually taken.
                workers.Release();
            }
        }
    }
}
