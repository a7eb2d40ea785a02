/*
 * Runs a device registration request: it checks that the operation targets a device, parses
 * registration options from the JSON parameters, decrypts the stored passwords in place, and hands
 * the settings to the registration service. Progress goes through the callback as Starting,
 * Processing, Finishing and Complete, and early failures return before the later stages. Every
 * path that returns a result writes one audit event. The service's result is wrapped as the single
 * sub-operation of the returned execution result.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.AuditLogCore.Factory;
using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
using OBROVIK.Utility.AuditLogCore.Model;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Worker.Base.Controllers;
using OBROVIK.Worker.Base.Models;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.DeviceRegistration.Enums;
using SyreVo.Worker.DeviceRegistration.Services;
using Newtonsoft.Json;

namespace SyreVo.Worker.DeviceRegistration.Controllers
{
    /// <summary>
    /// T is the concrete subclass itself, so the ILogger&lt;T&gt; passed to the base takes its
    /// category from the derived type.
    /// </summary>
    public class DeviceRegistrationWorkerController<T> : WorkerDependendController<T> where T : DeviceRegistrationWorkerController<T>
    {
        private IDeviceRegistrationWorkerService _service;
        private IAuditLogManager _auditLogManager;

        /// <summary>
        /// Static, so every controller of the same closed T shares one encryptor; it is used only
        /// to decrypt passwords in the registration settings.
        /// </summary>
        private static IEncryption _encryptor = EncryptWithRijndaelAlgorithm.Instance;

        public DeviceRegistrationWorkerController(
                IRequestContainer requestContainer, 
                IDeviceRegistrationWorkerService service, 
                ILogger<T> logger,
                IAuditLogManager auditLogManager) 
            : base(requestContainer, logger)
        {
            _service = service;
            _auditLogManager = auditLogManager;
        }

        protected override async Task<OperationExecutionResult> ExecuteRequestedOperationAsync(OperationDetails operationDetails, OperationProgressUpdateAsyncCallback progress)
        {
            // A null request, an empty target or a non-device target fails before any progress is
            // reported, and sets IgnoreRetrySettings like the other validation failures below.
            if(operationDetails == null || String.IsNullOrEmpty(operationDetails.Target) || operationDetails.TargetType!= OperationTargetType.Device)
            {
                logger.LogDebug(@"ExecuteRequestedOperation(): Unable to start device registration without specified target device");
                WriteAuditLogEvent(AuditOutcome.Failed, null);
                return CreateOperationExecutionResult(OperationStatusInfo.InvalidArguments, null, true);
            }

            await progress(new OperationProgressDetails { Progress = OperationProgressState.Starting });
            // The target is written to the log only through Hash(), here and in the later
            // messages.
            logger.LogDebug(@"ExecuteRequestedOperation(): Start registration for device '" + operationDetails.Target.Hash() + @"'");

            DeviceRegistrationOptions registrationOptions = null;
            try
            {
                // A null Parameters string throws ArgumentNullException and malformed JSON throws
                // a JsonException. Both are swallowed so that registrationOptions stays null and
                // is reported as ParseError after the Processing step.
                registrationOptions = JsonConvert.DeserializeObject<DeviceRegistrationOptions>(operationDetails.Parameters);
            }
            catch (Exception e) when (e is JsonException || e is ArgumentNullException)
            {
                // handled below as missing options
            }

            await progress(new OperationProgressDetails { Progress = OperationProgressState.Processing });
            
            if (registrationOptions == null)
            {
                logger.LogWarning($@"ExecuteRequestedOperation(): Failed. Unable to obtain {nameof(DeviceRegistrationOptions)}. Target: " + operationDetails.Target.Hash());
                WriteAuditLogEvent(AuditOutcome.Failed, null);
                return CreateOperationExecutionResult(OperationStatusInfo.ParseError, null, true);
            }
            // Only RegisterDevice is accepted; any other method fails with
            // InvalidRegistrationMethod and the service is never called.
            if (registrationOptions.DetailedRegistrationMethod != DetailedRegistrationMethod.RegisterDevice)
            {
                logger.LogWarning($@"ExecuteRequestedOperation(): Failed. Invalid operation type. Registration method: {registrationOptions.DetailedRegistrationMethod}");
                WriteAuditLogEvent(AuditOutcome.Failed, null);
                return CreateOperationExecutionResult(OperationStatusInfo.InvalidRegistrationMethod, null, true);
            }

            // Decryption mutates the deserialized settings before the service sees them. It must
            // run only once per object, because a second call would decrypt values that are
            // already plain text.
            DecryptPasswords(registrationOptions.RegistrationSettings);
            var operationResult = await _service.RegisterDevice(operationDetails.Target, registrationOptions.RegistrationSettings);

            await progress(new OperationProgressDetails { Progress = OperationProgressState.Finishing });

            OperationDetailedJSONResult sOperationResult = new OperationDetailedJSONResult
            {
                SubOperation = new[] {
                    operationResult.ToSubOperationResult()
                }
            };
            // Unlike the validation failures, a failure reported by the service keeps
            // ignoreRetrySettings false. The audit outcome is Successful only for Ok, and the
            // registration type is null when the service reports none.
            var result = CreateOperationExecutionResult(operationResult.OperationStatus, sOperationResult);
            WriteAuditLogEvent(operationResult.OperationStatus == OperationStatusInfo.Ok ? AuditOutcome.Successful : AuditOutcome.Failed, operationResult.RegistrationType?.ToString());

            await progress(new OperationProgressDetails { Progress = OperationProgressState.Complete });

            logger.LogDebug(@"ExecuteRequestedOperation(): Registration result for device '" + operationDetails.Target.Hash() + @"': " + result.ToString());
            return result;
        }

        /// <summary>
        /// Status is Successful only for Ok. For example, ParseError yields Failed with StatusInfo
        /// ParseError, and no detailed output is attached on the early failure paths.
        /// </summary>
        private OperationExecutionResult CreateOperationExecutionResult(OperationStatusInfo statusInfo, OperationDetailedJSONResult detailedJsonResult = null, bool ignoreRetrySettings = false)
        {
            return new OperationExecutionResult()
            {
                Status = (statusInfo== OperationStatusInfo.Ok) ? OperationExecutionStatus.Successful : OperationExecutionStatus.Failed,
                StatusInfo = statusInfo,
                IgnoreRetrySettings = ignoreRetrySettings,
                OperationOutputResult = detailedJsonResult
            };
        }

        /// <summary>
        /// The three optional passwords are the manager credentials, the DA proxy and the command
        /// center credentials under Version11AndEarlier. Null-conditional chains skip any absent
        /// level, and null or empty passwords are left untouched.
        /// </summary>
        private void DecryptPasswords(SyreVo.Utility.DomainModel.TmmsIntegration.RegistrationSettings registrationSettings)
        {
            string mgmCredsPassword = registrationSettings?.ManagerCredentials?.Password;
            if (!String.IsNullOrEmpty(mgmCredsPassword))
            {
                registrationSettings.ManagerCredentials.Password = _encryptor.Decrypt(mgmCredsPassword);
            }

            string daProxyCredsPassword = registrationSettings?.DaSettings?.ProxySettings?.Password;
            if (!String.IsNullOrEmpty(daProxyCredsPassword))
            {
                registrationSettings.DaSettings.ProxySettings.Password = _encryptor.Decrypt(daProxyCredsPassword);
            }

            string daCCCredsPassword = registrationSettings?.DaSettings?.Version11AndEarlier?.CommandCenterCredentials?.Password;
            if (!String.IsNullOrEmpty(daCCCredsPassword))
            {
                registrationSettings.DaSettings.Version11AndEarlier.CommandCenterCredentials.Password = _encryptor.Decrypt(daCCCredsPassword);
            }
        }

        /// <summary>
        /// Events are always recorded for the fixed user "admin". An exception from the audit
        /// manager is logged and swallowed, so a failed audit write never changes the result
        /// returned to the caller.
        /// </summary>
        private void WriteAuditLogEvent(AuditOutcome outcome, string registrationType)
        {
            try
            {
                _auditLogManager.WriteEvent(
                    "admin",
                    AuditEventType.RegisterDeviceEvent,
                    outcome,
                    registrationType);
            }
            catch (Exception e) //don't propagate failure
            {
                logger.LogWarning("WrireAuditLogEvent(): Exception occurred during writing to audit log: " + e.ToString());
            }
        }
    }
}
