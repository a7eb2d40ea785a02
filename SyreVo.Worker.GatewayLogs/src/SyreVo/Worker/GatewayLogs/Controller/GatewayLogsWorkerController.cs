/*
 * Base worker controller that sends a task operation to agent-log or audit-log posting according
 * to its parameter string. It reports progress before and after the work. Each branch calls the
 * injected service, then maps a status info other than None to CompletedWithErrors and None to
 * Completed. The agent branch first sends a request to the agent service's logs update route,
 * located through the service registry, and blocks until that request finishes.
 */
using Microsoft.Extensions.Logging;

using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.Controllers;
using OBROVIK.Worker.Base.Models;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;

using SyreVo.Worker.GatewayLogs.Services.Abstract;

using SyreVo.Utility.DomainModel.Gateway.Enum;

using System;
using System.Threading.Tasks;
using OBROVIK.Utility.Communication.Helpers;

namespace SyreVo.Worker.GatewayLogs.Controller
{
    /// <summary>
    /// The self-referencing generic parameter lets the base controller take an ILogger&lt;T&gt;
    /// typed to the concrete subclass.
    /// </summary>
    public abstract class GatewayLogsWorkerController<T> : WorkerDependendController<T>
        where T : GatewayLogsWorkerController<T>
    {
        #region Private member variables...

        private IGatewayLogsWorkerService service;
        private IRegistryClient serviceRegistry => lazyServiceRegistry.Value;

        /// <summary>
        /// The registry client is resolved from the IoC container only on first use, which happens
        /// when the agent branch looks up the agent endpoint.
        /// </summary>
        private readonly Lazy<IRegistryClient> lazyServiceRegistry = IoC.Instance().GetLazy<IRegistryClient>();

        #endregion

        public GatewayLogsWorkerController(IRequestContainer requestContainer, ILogger<T> logger, IGatewayLogsWorkerService service)
            : base(requestContainer, logger)
        {
            this.service = service;
        }

        protected override async Task<OperationExecutionResult> ExecuteRequestedOperationAsync(OperationDetails operationDetails, OperationProgressUpdateAsyncCallback operationProgressUpdateCallback)
        {
            logger.LogDebug($"ExecuteRequestedOperation() started for {operationDetails.OperationType}");
            OperationExecutionResult result = null;
            

            // Parameters must hold a LogType name or numeric value. Enum.Parse is case-sensitive
            // here and throws for unparsable text. A numeric value matching neither case falls
            // through and returns a null result.
            switch ((LogType)Enum.Parse(typeof(LogType), operationDetails.Parameters))
            {
                case LogType.AgentLog:
                    result = await PostAgentLogsAsync(operationDetails, operationProgressUpdateCallback);
                    break;
                case LogType.AuditLog:
                    result = await PostAuditLogsAsync(operationDetails, operationProgressUpdateCallback);
                    break;
            }
            return result;
        }

        private async Task<OperationExecutionResult> PostAgentLogsAsync(OperationDetails operationDetails, OperationProgressUpdateAsyncCallback operationProgressUpdateCallback)
        {
            // Progress is reported as Initializing before any work, and as Replying once the
            // service returns.
            await operationProgressUpdateCallback(new OperationProgressDetails()
            {
                Progress = OperationProgressState.Initializing
            });

            // Blocks on the registry lookup through .Result, then joins the agent endpoint with
            // the relative route.
            var agentUpdateRoute = PostHelper.GetRequest<string>(
                OBROVIK.Utility.DomainModel.TaskManager.TaskRoutes.TaskRouteHelper(serviceRegistry.GetService(ServiceName.Agent).Result.ServiceEndpoint.ToString(),
                "agent/logs/update"
                ));
            // Waits synchronously for the agent request before posting logs. A faulted request
            // throws an AggregateException here, so the service is not called. The response value
            // is not used.
            agentUpdateRoute.Wait();

            var statusInfo = service.PostAgentLogs();
            
            await operationProgressUpdateCallback(new OperationProgressDetails()
            {
                Progress = OperationProgressState.Replying
            });

            // Any status other than None is reported as CompletedWithErrors, with the same status
            // info attached.
            if (statusInfo != OperationStatusInfo.None)
            {
                return CreateOperationExecutionResult(OperationExecutionStatus.CompletedWithErrors, statusInfo);
            }

            return CreateOperationExecutionResult(OperationExecutionStatus.Completed, statusInfo);
        }

        private async Task<OperationExecutionResult> PostAuditLogsAsync(OperationDetails operationDetails, OperationProgressUpdateAsyncCallback operationProgressUpdateCallback)
        {
            await operationProgressUpdateCallback(new OperationProgressDetails()
            {
                Progress = OperationProgressState.Initializing
            });
            // The audit branch makes no agent request and calls the service directly between the
            // two progress reports.
            var statusInfo = service.PostAuditLogs();

            await operationProgressUpdateCallback(new OperationProgressDetails()
            {
                Progress = OperationProgressState.Replying
            });

            if (statusInfo != OperationStatusInfo.None)
            {
                return CreateOperationExecutionResult(OperationExecutionStatus.CompletedWithErrors, statusInfo);
            }

            return CreateOperationExecutionResult(OperationExecutionStatus.Completed, statusInfo);
        }

        /// <summary>
        /// The result carries only the status and the status info.
        /// </summary>
        private OperationExecutionResult CreateOperationExecutionResult(OperationExecutionStatus status, OperationStatusInfo statusInfo, bool ignoreRetry = false, bool continueExecutionChain = false)
        {
            return new OperationExecutionResult()
            {
                Status = status,
                StatusInfo = statusInfo,
            };
        }
    }
}
