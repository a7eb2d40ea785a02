/*
 * Runs a discovery operation for one IP address target and turns the outcome into an
 * OperationExecutionResult. It first checks the target type and address. It then parses the JSON
 * parameters into a DiscoveryTaskRequest, picks the DiscoveryDetails whose target list holds the
 * address, and decrypts its passwords in place. It then calls the discovery service through
 * ExecuteDiscoveryByAddressAsync. When discovery completes with device ids, each id goes to the
 * lazily resolved registration service, and each registration result is appended as a
 * sub-operation. Every result is built by CreateDiscoveryOperationExecutionResult, and the
 * callback receives STARTED first and COMPLETED before each return.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.DomainModel.Discovery;
using OBROVIK.Utility.DomainModel.Discovery.Enums;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.Controllers;
using OBROVIK.Worker.Base.Models;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;
using SyreVo.Worker.Discovery.Service;
using SyreVo.Worker.Discovery.Service.Abstract;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.Discovery;
using SyreVo.Worker.DeviceRegistration.Services;
using System.Data.SqlClient;
using OBROVIK.Utility.DomainModel.Device;

namespace SyreVo.Worker.Discovery.Controllers
{
    /// <summary>
    /// Discovery worker controller class
    /// Processes discovery request: device discovery per IP address request
    /// </summary>
    /// <typeparam name="T">discovery worker controller</typeparam>
    public class DiscoveryWorkerController<T> : WorkerDependendController<T> where T: DiscoveryWorkerController<T>
    {
        /// <summary>
        /// Discovery backend used for address resolution and discovery. The first constructor
        /// creates a DiscoveryWorkerService; the second takes one from the caller.
        /// </summary>
        private readonly IDiscoveryWorkerService service;
        /// <summary>
        /// The Lazy is created with the controller, but the service is only resolved on the first
        /// read of this property, which is the null check before registration. A null value there
        /// means devices are discovered but not registered.
        /// </summary>
        private IDeviceRegistrationWorkerService _deviceRegistrationService => _lazyDeviceRegistrationService.Value;

        /// <summary>
        /// Lazy Registration Service
        /// </summary>
        private Lazy<IDeviceRegistrationWorkerService> _lazyDeviceRegistrationService = IoC.Instance().GetLazy<IDeviceRegistrationWorkerService>();

        /// <summary>
        /// Encryptor 
        /// </summary>
        private IEncryption encryptor = EncryptWithRijndaelAlgorithm.Instance;

        public DiscoveryWorkerController(IRequestContainer requestContainer, ILogger<T> logger) : base(requestContainer, logger)
        {
            service = new DiscoveryWorkerService();

        }

        /// <summary>
        /// Lets a caller supply its own IDiscoveryWorkerService instead of the default one built by
        /// the other constructor.
        /// </summary>
        public DiscoveryWorkerController(IDiscoveryWorkerService discoveryWorkerService, IRequestContainer requestContainer, ILogger<T> logger) : base(requestContainer, logger)
        {

            service = discoveryWorkerService;
        }

        protected override async Task<OperationExecutionResult> ExecuteRequestedOperationAsync(OperationDetails operationDetails,
            OperationProgressUpdateAsyncCallback operationProgressUpdateCallback)
        {
            // STARTED is reported before any validation, so even a rejected request reports a
            // start followed by a COMPLETED.
            await operationProgressUpdateCallback(new OperationProgressDetails { Progress = OperationProgressState.ANY_STARTED });

            // Only IP_ADDRESS targets are processed; any other type fails at once with the engine
            // set to "NA".
            if (operationDetails.TargetType != OperationTargetType.IP_ADDRESS)
            {
                logger.LogWarning($"ExecuteRequestedOperation(): Unexpected target type: {operationDetails.TargetType}");
                await operationProgressUpdateCallback(new OperationProgressDetails { Progress = OperationProgressState.ANY_COMPLETED });
                return CreateDiscoveryOperationExecutionResult(OperationStatusInfo._FAILED, new DiscoveryJobResult { JobResult = DiscoveryResultType.Unknown, JobDetails = "Invalid Device Discovery operation target type" }, "NA");
            }

            if (string.IsNullOrEmpty(operationDetails.Target))
            {
                logger.LogWarning($"ExecuteRequestedOperation(): Target address for discovering is empty");
                await operationProgressUpdateCallback(new OperationProgressDetails { Progress = OperationProgressState.ANY_COMPLETED });
                return CreateDiscoveryOperationExecutionResult(OperationStatusInfo._FAILED, new DiscoveryJobResult { JobResult = DiscoveryResultType.Unknown, JobDetails = "Invalid parameters: Target" }, "NA");
            }

            // STAGE1_COMPLETED marks that the target type and address passed validation.
            await operationProgressUpdateCallback(new OperationProgressDetails { Progress = OperationProgressState.ANY_STAGE1_COMPLETED });

            logger.SecureLogDebug($"ExecuteRequestedOperation(): Started. Operation: [{operationDetails.OperationType}]; Target: {operationDetails.Target:secure}");

            if (operationDetails.OperationType == OperationType.DISCOVERY_REQUEST)
            {
                // A null result from parsing the parameters (for example, JSON null) is handled
                // below; malformed JSON makes the parser throw out of this method before any
                // COMPLETED is sent.
                DiscoveryTaskRequest discoveryTaskRequest = JsonConvert.DeserializeObject<DiscoveryTaskRequest>(operationDetails.Parameters);
                if (discoveryTaskRequest == null)
                {
                    logger.SecureLogWarning($"ExecuteRequestedOperation(): Failed. Unable to obtain discoveryDetailsDictionary. Target: {operationDetails.Target:secure}");
                    await operationProgressUpdateCallback(new OperationProgressDetails { Progress = OperationProgressState.ANY_COMPLETED });
                    return CreateDiscoveryOperationExecutionResult(OperationStatusInfo._FAILED, new DiscoveryJobResult { JobResult = DiscoveryResultType.Unknown, JobDetails = "Invalid parameters: DiscoveryDetails" }, "NA");
                }

                // Finds the first entry whose target collection contains this exact address
                // string. If none matches, FirstOrDefault yields a default pair whose Key is null,
                // which the next check catches.
                DiscoveryDetails discoveryDetails = discoveryTaskRequest.DiscoveryDetailsToTargets.FirstOrDefault(dic => dic.Value.Contains(operationDetails.Target)).Key;
                if (discoveryDetails == null)
                {
                    logger.SecureLogWarning($"ExecuteRequestedOperation(): Failed. Unable to obtain DiscoveryDetails. Target: {operationDetails.Target:secure}");
                    await operationProgressUpdateCallback(new OperationProgressDetails { Progress = OperationProgressState.ANY_COMPLETED });
                    return CreateDiscoveryOperationExecutionResult(OperationStatusInfo._FAILED, new DiscoveryJobResult { JobResult = DiscoveryResultType.Unknown, JobDetails = "Invalid parameters: DiscoveryDetails" }, "NA");
                }

                // Connection parameters must be present because DecryptPasswords writes into them
                // and the discovery service receives them.
                if (discoveryDetails.DeviceConnectionParams == null)
                {
                    logger.SecureLogWarning($"ExecuteRequestedOperation(): Failed. Device connection parameters are empty. Target: {operationDetails.Target:secure}");
                    await operationProgressUpdateCallback(new OperationProgressDetails { Progress = OperationProgressState.ANY_COMPLETED });
                    return CreateDiscoveryOperationExecutionResult(OperationStatusInfo._FAILED, new DiscoveryJobResult { JobResult = DiscoveryResultType.Unknown, JobDetails = "Invalid parameters: DiscoveryDetails" }, "NA");
                }

                // Without auto registration, STAGE1_COMPLETED is sent a second time here. With
                // auto registration, STAGE3_COMPLETED is sent after discovery instead.
                if (!discoveryDetails.AutoRegistration)
                {
                    await operationProgressUpdateCallback(new OperationProgressDetails { Progress = OperationProgressState.ANY_STAGE1_COMPLETED });
                }

                // Must run before discovery, because the three password fields are overwritten in
                // place on the same object that is passed to the service.
                DecryptPasswords(discoveryDetails.DeviceConnectionParams);

                List<string> discoveredDevicesIds = new List<string>();
                List<string> response = null;
                
                // The tuple pairs the built result with the discovered device ids. Every failure
                // path in ExecuteDiscoveryByAddressAsync returns a null list.
                var discoveryResult = await ExecuteDiscoveryByAddressAsync(operationDetails.Target, discoveryDetails, operationProgressUpdateCallback);
                OperationExecutionResult discoveryOperationResult = discoveryResult.Item1;
                response = discoveryResult.Item2;

                // A null id list leaves discoveredDevicesIds empty, which skips the registration
                // block below.
                if (response != null)
                {
                    discoveredDevicesIds.AddRange(response);
                }

                if (discoveryDetails.AutoRegistration)
                {
                    await operationProgressUpdateCallback(new OperationProgressDetails { Progress = OperationProgressState.ANY_STAGE3_COMPLETED });
                }

                // Registration runs only when discovery finished with COMPLETED status and
                // returned at least one device id.
                if (discoveryOperationResult.Status == OperationExecutionStatus.COMPLETED && discoveredDevicesIds != null && discoveredDevicesIds.Count > 0)
                {
                    /// Registration 
                    if (_deviceRegistrationService != null)
                    {
                        // Devices are registered one at a time in list order, and each
                        // registration is waited on before the next starts.
                        foreach(var deviceId in discoveredDevicesIds)
                        {
                            DeviceRegistrationOperationResult deviceRegistrationOperationResult =
                            _deviceRegistrationService.RegisterDeviceAfterDiscovery(deviceId, discoveryTaskRequest.DiscoveryType, discoveryDetails.AutoRegistration).Result;

                            if (deviceRegistrationOperationResult != null)
                            {
                                // Appends the registration's sub-operation after the existing
                                // ones. The descriptor sub-op from
                                // CreateDiscoveryOperationExecutionResult stays first. With three
                                // devices, the output holds four sub-operations.
                                discoveryOperationResult.OperationOutputResult.SubOperation = discoveryOperationResult.OperationOutputResult.SubOperation.Concat(new SubOperationDetailedJSONResult[] { deviceRegistrationOperationResult.ToSubOperationResult() });
                                // Switch the status to failed if any registration operation does not complete
                                discoveryOperationResult.Status = deviceRegistrationOperationResult.OperationStatus == OperationStatusInfo._COMPLETED ? discoveryOperationResult.Status : OperationExecutionStatus.FAILED;

                                logger.SecureLogDebug($"ExecuteRequestedOperation(): Registration result for device '{operationDetails.Target:secure}': {deviceRegistrationOperationResult.OperationStatus}");
                            }
                        } 
                    }
                    else
                    {
                        logger.LogWarning($"ExecuteRequestedOperation(): Registration feature is not supported");
                    }
                }

                // StatusInfo still holds the value from discovery, even if a registration switched
                // Status to FAILED.
                logger.SecureLogDebug($"ExecuteRequestedOperation(): Discovery result for device '{operationDetails.Target:secure}': {discoveryOperationResult.StatusInfo}");

                await operationProgressUpdateCallback(new OperationProgressDetails { Progress = OperationProgressState.ANY_COMPLETED });

                return discoveryOperationResult;
            }
            else
            {
                // Any operation type other than DISCOVERY_REQUEST is reported as _UNSUPPORTED,
                // which the result builder maps to a FAILED status.
                logger.LogWarning($"ExecuteRequestedOperation(): Failed. Unexpected discovery operation type: {operationDetails.OperationType}. Target: {operationDetails.Target}");
                await operationProgressUpdateCallback(new OperationProgressDetails { Progress = OperationProgressState.ANY_COMPLETED });
                return CreateDiscoveryOperationExecutionResult(OperationStatusInfo._UNSUPPORTED, new DiscoveryJobResult { JobResult = DiscoveryResultType.Unknown, JobDetails = "Invalid Device Discovery operation type" }, "NA");
            }
        }

        /// <summary>
        /// Executes device discovering per IP address
        /// </summary>
        /// <param name="address">IP address</param>
        /// <param name="discoveryDetails">Discovery Details</param>
        /// <param name="operationProgressUpdateCallback">Operation progress callback</param>
        /// <returns>Discovery operation execution result</returns>
        private async Task<(OperationExecutionResult, List<string>)> ExecuteDiscoveryByAddressAsync(string address,
            DiscoveryDetails discoveryDetails, OperationProgressUpdateAsyncCallback operationProgressUpdateCallback)
        {
            // Stays null unless the service call returns, so the invalid-address path and every
            // catch path hand back a null id list.
            List<string> discoveredDevicesIds = null ; 

            // The service turns the target string into an IPAddress; a null result is treated as
            // an unresolvable address or host name.
            IPAddress ipAddress = await service.EnsureIPAddressAsync(address);

            if (ipAddress == null)
            {
                logger.SecureLogWarning($"ExecuteDiscoveryByAddress(): Unable to convert target = '{address:secure}' to IP address");

                var operationResult = new Dictionary<string, string>
                            {
                                {  "", "Incorrect IP address or host name"  }
                };

                // This detail map is serialized into AdditionalParams as part of the job result,
                // with the engine reported as "NA".
                var subOpResult = new Dictionary<string, object>
                            {
                                {  "ZENVIVIAEngine", "NA"  },
                                { "EngineResult",  operationResult}
                            };

                return (CreateDiscoveryOperationExecutionResult(OperationStatusInfo._FAILED, new DiscoveryJobResult { JobResult = DiscoveryResultType.Unknown, JobDetails = "Invalid Device Discovery definitions", ResultDetails = subOpResult }, "NA") , discoveredDevicesIds);
            }

            try

            {
                // The lambda adapts the controller's progress delegate to the
                // Func<OperationProgressDetails, Task> that the service expects, so service
                // progress reaches the same callback.
                var (discoveryResult, discoveryJobResult, deviceIds) = await service.DiscoverByAddressAsync(ipAddress, discoveryDetails,
                       progress => operationProgressUpdateCallback(progress));
                discoveredDevicesIds = deviceIds;
                // No engine name is passed here, so AdditionalParams records the default "NA".
                return (CreateDiscoveryOperationExecutionResult(discoveryResult, discoveryJobResult), discoveredDevicesIds);
            }

            catch (Exception ex)
            {

                // Exceptions are classified by type, and each class is turned into a failed result
                // rather than thrown to the caller.
                if (ex is SqlException)
                {
                    logger.LogError($"ExecuteDiscoveryByAddress: Database Failed: {ex}");
                    return (CreateDiscoveryOperationExecutionResult(OperationStatusInfo._FAILED, new DiscoveryJobResult {
                        JobResult = DiscoveryResultType.Unknown,
                        JobDetails = "Database failed"
                    }), discoveredDevicesIds);
                }
                // Also matches exception types derived from OperationCanceledException, such as
                // TaskCanceledException, and is logged only at debug level.
                if (ex is OperationCanceledException)
                {
                    logger.LogDebug($"ExecuteDiscoveryByAddress: Operation Canceled");
                    return (CreateDiscoveryOperationExecutionResult(OperationStatusInfo._FAILED, new DiscoveryJobResult
                    {
                        JobResult = DiscoveryResultType.Unknown,
                        JobDetails = "Operation was canceled"
                    }), discoveredDevicesIds);
                }
                {
                    logger.LogError($"ExecuteDiscoveryByAddress: Failed. Exception caught: {ex}");
                    // A null job result means the built result has no AdditionalParams at all,
                    // unlike the other failure paths.
                    return (CreateDiscoveryOperationExecutionResult(OperationStatusInfo._FAILED, null), discoveredDevicesIds);
                }
            }
        }

        /// <summary>
        /// Decrypts passwords
        /// </summary>
        /// <param name="connectionParams">Connection params</param>
        private void DecryptPasswords(DeviceConnectionParams connectionParams)
        {
            // Each field is replaced by the encryptor's output for the stored value; no field is
            // checked for null or empty before this call.
            connectionParams.LoginPassword = encryptor.Decrypt(connectionParams.LoginPassword);
            connectionParams.SnmpV3Password = encryptor.Decrypt(connectionParams.SnmpV3Password);
            connectionParams.CommandCenterPassword = encryptor.Decrypt(connectionParams.CommandCenterPassword);
        }

        /// <summary>
        /// Creates discovery operation execution result
        /// </summary>
        /// <param name="statusInfo">Operation status info</param>
        /// <param name="discoveryJobResult">Discovery job result (optional)</param>
        /// <returns>Operation execution result</returns>
        private OperationExecutionResult CreateDiscoveryOperationExecutionResult(OperationStatusInfo statusInfo, DiscoveryJobResult discoveryJobResult = null, string zenviviaEngine = "NA")
        {
            // Status is COMPLETED only for _COMPLETED. For example, _UNSUPPORTED gives Status
            // FAILED and a descriptor sub-op with Result _UNSUPPORTED and Reason _UNSUPPORTED.
            OperationExecutionResult operationExecutionResult = new OperationExecutionResult
            {
                Status = statusInfo == OperationStatusInfo._COMPLETED ? OperationExecutionStatus.COMPLETED : OperationExecutionStatus.FAILED,
                StatusInfo = statusInfo,
                OperationOutputResult = new OperationDetailedJSONResult
                {
                    SubOperation = new SubOperationDetailedJSONResult[]
                    {
                        new SubOperationDetailedJSONResult
                        {
                            // Every result starts with exactly one descriptor sub-operation;
                            // registration results are appended after it by the caller.
                            Type = SubOperationType._DESCRIPTOR,
                            Result = statusInfo == OperationStatusInfo._COMPLETED ? OperationStatus._COMPLETED : OperationStatus._UNSUPPORTED,
                            Reason = statusInfo
                        }
                    }
                }
            };

            if (discoveryJobResult != null)
            {
                // The job result is stored as a JSON string under "Result", next to the engine
                // name, and replaces any existing AdditionalParams.
                operationExecutionResult.OperationOutputResult.AdditionalParams = new Dictionary<string, string> { { "Result", JsonConvert.SerializeObject(discoveryJobResult) }, { "ZENVIVIAEngine", zenviviaEngine } };

            }

            return operationExecutionResult;
        }

    }
}
