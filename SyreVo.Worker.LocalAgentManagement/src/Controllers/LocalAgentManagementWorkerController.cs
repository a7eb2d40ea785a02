/*
 * Runs one worker operation against a target and dispatches on the operation type to the agent
 * service: install or upgrade by address, install or upgrade by numeric id, or uninstall by
 * numeric id. Each branch sends a starting progress state and lets the service report intermediate
 * steps through a callback that advances that state. It then sends Completed and wraps the
 * service's status, IP and hostname into the execution result. The callback changes the branch's
 * own progressDetails instance before each report. Unknown operation types end as a failed
 * internal-error result.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
using OBROVIK.Utility.Common.Security;
using OBROVIK.utility.datamodel.service;
using OBROVIK.Utility.DomainModel.Exceptions;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Worker.Base.Controllers;
using OBROVIK.Worker.Base.Models;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;
using SyreVo.Worker.LocalAgentManagement.Service.Abstract;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVo.Worker.LocalAgentManagement.Controllers
{
    public class LocalAgentManagementWorkerController : WorkerDependendController<LocalAgentManagementWorkerController>
    {
        private readonly ILocalAgentManagementWorkerService service;
        private readonly IAuditLogManager auditLogManager;

        public LocalAgentManagementWorkerController(IRequestContainer requestContainer, ILocalAgentManagementWorkerService LocalAgentManagementWorkerService, ILogger<LocalAgentManagementWorkerController> logger, IAuditLogManager auditLogManager)
            : base(requestContainer, logger)
        {
            service = LocalAgentManagementWorkerService;
            this.auditLogManager = auditLogManager;
        }

        protected override async Task<OperationExecutionResult> ExecuteRequestedOperationAsync(OperationDetails operationDetails, OperationProgressUpdateAsyncCallback operationProgressUpdateCallback)
        {
            // An empty or null Target ends the operation with a warning and a null result, not a
            // failed result, before any progress is reported.
            if (string.IsNullOrEmpty(operationDetails.Target))
            {
                logger.LogWarning("ExecuteRequestedOperation(): Target is empty");
                return null;
            }

            switch (operationDetails.OperationType)
            {
                // Here Target is a network address and is passed to the service as text, unlike
                // the two id-based branches below.
                case OperationType.INSTALL_UPGRADE_LAD_ON_DEVICE:
                    // Streaming is sent first so the caller sees that the operation has started;
                    // the callback then advances this same instance.
                    var progressDetails = new OperationProgressDetails { Progress = OperationProgressState.Streaming };
                    await operationProgressUpdateCallback(progressDetails);

                    (OperationStatusInfo statusInfo, System.Net.IPAddress ip, string hostname) = await service.ProcessAddressAsync(operationDetails.Target, async (n) =>
                    {
                        // Each report of n adds 20 times n to the enum value, so n = 1 moves the
                        // state 20 values along OperationProgressState and n = 2 moves it 40.
                        progressDetails.Progress += 20 * n;
                        await operationProgressUpdateCallback(progressDetails);
                    });
                    // Completed is set outright, overwriting whatever the intermediate reports
                    // reached, and is sent whether the service succeeded or failed.
                    progressDetails.Progress = OperationProgressState.Completed;
                    await operationProgressUpdateCallback(progressDetails);

                    // Only SUCCESS maps to Completed and any other status gives Failed; ip is read
                    // with ?. so a result without an address still builds, with a null ip entry.
                    return new OperationExecutionResult
                    {
                        StatusInfo = statusInfo,
                        Status = statusInfo == OperationStatusInfo.SUCCESS ? OperationExecutionStatus.Completed : OperationExecutionStatus.Failed,
                        OperationOutputResult = new OperationDetailedJSONResult
                        {
                            AdditionalParams = new Dictionary<string, string>
                            {
                                ["ip"] = ip?.ToString(),
                                ["hostname"] = hostname
                            }
                        }
                    };
                case OperationType.INSTALL_UPGRADE_LAD:
                    // Starts at IPAddressWithConnection rather than Streaming, so the 20-step
                    // increments of this branch count from a different base.
                    progressDetails = new OperationProgressDetails { Progress = OperationProgressState.IPAddressWithConnection };
                    // Target must be a decimal integer here; a non-numeric value makes int.Parse
                    // throw FormatException out of this method, and no Completed report is sent.
                    int id = int.Parse(operationDetails.Target);
                    (statusInfo, ip, hostname) = await service.InstallOrUpgrade(id, n =>
                    {
                        progressDetails.Progress += 20 * n;
                        operationProgressUpdateCallback(progressDetails);
                    });
                    progressDetails.Progress = OperationProgressState.Completed;
                    await operationProgressUpdateCallback(progressDetails);

                    return new OperationExecutionResult
                    {
                        StatusInfo = statusInfo,
                        Status = statusInfo == OperationStatusInfo.SUCCESS ? OperationExecutionStatus.Completed : OperationExecutionStatus.Failed,
                        OperationOutputResult = new OperationDetailedJSONResult
                        {
                            AdditionalParams = new Dictionary<string, string>
                            {
                                ["ip"] = ip?.ToString(),
                                ["hostname"] = hostname
                            }
                        }
                    };
                // Uninstall is synchronous and returns the address and hostname through out
                // parameters instead of a tuple.
                case OperationType.UNINSTALL_LAD:
                    progressDetails = new OperationProgressDetails { Progress = OperationProgressState.IPAddressWithConnection };
                    id = int.Parse(operationDetails.Target);
                    statusInfo = service.Uninstall(id, n =>
                    {
                        progressDetails.Progress += 20 * n;
                        operationProgressUpdateCallback(progressDetails);
                    },
                    out System.Net.IPAddress ipa, out hostname);
                    progressDetails.Progress = OperationProgressState.Completed;
                    await operationProgressUpdateCallback(progressDetails);

                    return new OperationExecutionResult
                    {
                        StatusInfo = statusInfo,
                        Status = statusInfo == OperationStatusInfo.SUCCESS ? OperationExecutionStatus.Completed : OperationExecutionStatus.Failed,
                        OperationOutputResult = new OperationDetailedJSONResult
                        {
                            AdditionalParams = new Dictionary<string, string>
                            {
                                ["ip"] = ipa?.ToString(),
                                ["hostname"] = hostname
                            }
                        }
                    };
                default:
                    // The target is logged through SensitiveValuesProtection rather than in plain
                    // text.
                    logger.LogWarning($"ExecuteRequestedOperation(): Failed. Unexpected discovery operation type: {operationDetails.OperationType}. Target: {SensitiveValuesProtection.GetProtectedValue(operationDetails.Target)}");
                    // Completed is still reported so that the caller's progress ends even for an
                    // unknown type.
                    await operationProgressUpdateCallback(new OperationProgressDetails { Progress = OperationProgressState.Completed });
                    // The failure is recorded twice: as a VALIDATION sub-operation with
                    // INTERNAL_ERROR, and as a JSON key/value pair stored under Constants.Result.
                    return new OperationExecutionResult()
                    {
                        StatusInfo = OperationStatusInfo.INTERNAL_ERROR,
                        Status = OperationExecutionStatus.Failed,
                        OperationOutputResult = new OperationDetailedJSONResult()
                        {
                            SubOperation = new[] { new SubOperationDetailedJSONResult { Type = SubOperationType.VALIDATION, Result = OperationStatus.FAILED, Reason = OperationStatusInfo.INTERNAL_ERROR } },
                            AdditionalParams = new Dictionary<string, string>() { { Constants.Result, JsonConvert.SerializeObject(new StringKeyValuePair("Failed", "Invalid operation type")) } }
                        }
                    };
            }
        }
    }
}
