/*
 * Stores each scheduled task through ITaskManagerDataAccess and runs it in the background: targets
 * in order and, for each, the operations in order, each posted to the worker service
 * IRegistryClient resolves for the operation type. Each operation's status, status info and output
 * JSON is stored as it ends; afterwards the task status is set and a TaskFinished event goes to
 * the rule manager. Cancellation is a per-task flag shared by CancelTask and the running loop.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.Models;

namespace OBROVIK.Worker.Manager.TaskManager
{
    /// <summary>
    /// Stores each scheduled task and runs it: every operation on every target is handed to the service registered for the
    /// operation type ("operations/execute" of its worker controller), retried up to the task's Retries unless the worker
    /// says not to; a failed operation ends its target's chain unless the worker says to continue. When the task is done,
    /// TaskFinished is reported to the rule manager.
    /// </summary>
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(TaskManagerService))]
    public class TaskManagerService
    {
        /// <summary>
        /// Task ids marked by CancelTask; RunTask reads the mark before each operation and removes
        /// it when the run ends.
        /// </summary>
        private readonly ConcurrentDictionary<int, bool> cancelled = new ConcurrentDictionary<int, bool>();
        private readonly ILogger<TaskManagerService> logger;
        private readonly ITaskManagerDataAccess dataAccess;
        private readonly IRegistryClient registryClient;
        private readonly IRuleManagerClient ruleManagerClient;

        public TaskManagerService(ILogger<TaskManagerService> logger, ITaskManagerDataAccess dataAccess, IRegistryClient registryClient, IRuleManagerClient ruleManagerClient)
        {
            this.logger = logger;
            this.dataAccess = dataAccess;
            this.registryClient = registryClient;
            this.ruleManagerClient = ruleManagerClient;
        }

        public int ScheduleTask(ScheduleTaskRequest request)
        {
            // Storing comes first so the id exists for SetTaskStatus and the progress queries
            // before RunTask starts; the raw request is kept as JSON too.
            int taskId = dataAccess.AddTask(request, JsonConvert.SerializeObject(request));
            logger.LogInformation($"Task {taskId} ({request.TaskType}) scheduled: {request.Operations.Count} operations on {request.Targets.Count} targets");
            // Fire and forget: the id is returned at once and RunTask logs its own exceptions.
            Task.Run(() => RunTask(taskId, request));
            return taskId;
        }

        public string GenerateTaskName(string pattern)
        {
            // The pattern's {0} receives the local time as yyyy-MM-dd HH:mm:ss; a pattern without
            // {0} comes back unchanged.
            return string.Format(pattern ?? "{0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        public TaskDetailsResult GetTaskDetails(int taskId)
        {
            return dataAccess.GetTaskDetails(taskId, out _);
        }

        public TaskStatusResult CheckTaskProgress(int taskId)
        {
            TaskDetailsResult details = dataAccess.GetTaskDetails(taskId, out Status? status);
            if (details == null)
                return null;
            var operations = details.DeviceOperations.SelectMany(x => x.OperationDetails).ToList();
            // Operations with a non-zero stored Status count as done.
            int done = operations.Count(x => x.Status != 0);
            long elapsed = details.TaskDetails.StartTime.HasValue ? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - details.TaskDetails.StartTime.Value : 0;
            // StartTime is read as Unix milliseconds. Example: 4 operations, 1 done, 60000 ms
            // elapsed gives 25 percent and 60000 * 3 / 1 = 180000 ms still needed; no operations
            // gives 100 percent, and a finished task or none done gives 0.
            return new TaskStatusResult
            {
                TaskStatus = status ?? Status.InProgress,
                PercentageDone = operations.Count == 0 ? 100 : done * 100 / operations.Count,
                TimeNeeded = done == 0 || details.TaskDetails.FinishTime.HasValue ? 0 : elapsed * (operations.Count - done) / done
            };
        }

        public void CancelTask(int taskId)
        {
            cancelled[taskId] = true;
        }

        private async Task RunTask(int taskId, ScheduleTaskRequest request)
        {
            try
            {
                dataAccess.SetTaskStatus(taskId, Status.InProgress);
                // Starts true only when there is work, and each executed operation that succeeds
                // clears it, so the task ends as Failure unless some executed operation succeeded,
                // including when every operation was cancelled before running.
                bool failed = request.Targets.Count > 0 && request.Operations.Count > 0;
                foreach (OperationTarget target in request.Targets)
                {
                    bool chainEnded = false;
                    foreach (Operation operation in request.Operations)
                    {
                        OperationExecutionResult result = null;
                        // Checked before every operation, so a cancel reaches the next operation,
                        // not the running one; all later ones are stored as Cancelled.
                        OperationStatus status = cancelled.ContainsKey(taskId) ? OperationStatus.Cancelled : OperationStatus.Skipped;
                        if (status == OperationStatus.Skipped && !chainEnded)
                        {
                            // attempt counts from 0 and stops at Retries, so Retries 2 allows up
                            // to 3 calls; success or IgnoreRetrySettings stops earlier.
                            for (int attempt = 0; ; attempt++)
                            {
                                result = await Execute(operation, target);
                                if (result.Status == OperationExecutionStatus.ExecutedSuccessfuly || result.IgnoreRetrySettings || attempt >= request.Retries)
                                    break;
                            }
                            status = result.Status == OperationExecutionStatus.ExecutedSuccessfuly ? OperationStatus.Success : OperationStatus.Failure;
                            // A failure ends this target's chain unless the worker set
                            // ContinueTargetExecutionChain; later operations on the target are
                            // then stored as Skipped unless cancelled. The next target starts a
                            // fresh chain.
                            chainEnded = status == OperationStatus.Failure && !result.ContinueTargetExecutionChain;
                            failed &= status == OperationStatus.Failure;
                        }
                        // Operations that did not run have a null result and are stored with
                        // OperationStatusInfo.None and no output.
                        dataAccess.SetOperationResult(taskId, target, operation.Type, status, result?.StatusInfo ?? OperationStatusInfo.None,
                            result?.OperationOutputResult == null ? null : JsonConvert.SerializeObject(result.OperationOutputResult));
                    }
                }
                dataAccess.SetTaskStatus(taskId, failed ? Status.Failure : Status.Finished);
                logger.LogInformation($"Task {taskId} {(failed ? "failed" : "finished")}");
                var eventArgs = new { TaskId = taskId, request.TaskType, OperationTypes = request.Operations.Select(x => x.Type).ToList() };
                // Sent after the task status is stored; if sending fails, the stored status stays
                // and the exception is only logged.
                await PostHelper.PostRequest(TaskRoutes.TaskRouteHelper((await ruleManagerClient.GetServiceEndpoint()).ToString(), "events/report"),
                    new ApplicationEvent { EventType = ApplicationEventType.TaskFinished, EventArgs = new ApplicationEventArgs { Value = JsonConvert.SerializeObject(eventArgs) } });
            }
            catch (Exception e)
            {
                logger.LogError(e, $"Task {taskId} could not be run to its end");
            }
            finally
            {
                // Clears the cancel mark whether the run ended normally or by exception.
                cancelled.TryRemove(taskId, out _);
            }
        }

        private async Task<OperationExecutionResult> Execute(Operation operation, OperationTarget target)
        {
            try
            {
                var worker = await registryClient.GetService(operation.Type);
                var details = new OperationDetails { OperationType = operation.Type, Target = target.Target, TargetType = (OperationTargetType)(int)target.TargetType, Parameters = operation.Parameters };
                // A null response counts as Failed, as does any exception from the registry lookup
                // or the post.
                return await PostHelper.PostRequestWithResponse<OperationDetails, OperationExecutionResult>(TaskRoutes.TaskRouteHelper(worker.ServiceEndpoint.ToString(), "operations/execute"), details)
                    ?? new OperationExecutionResult { Status = OperationExecutionStatus.Failed };
            }
            catch (Exception e)
            {
                logger.LogWarning($"Operation {operation.Type} could not be handed to its worker: {e.Message}");
                return new OperationExecutionResult { Status = OperationExecutionStatus.Failed };
            }
        }
    }
}
