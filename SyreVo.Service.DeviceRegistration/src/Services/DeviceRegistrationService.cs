/*
 * Turns a device registration request into a persistent task that the task manager runs as soon as
 * possible, reports that task's progress, and returns registration presets. CreateTask may log a
 * copy of the request with its passwords hashed. It then fills in a missing proxy password from
 * the worker service, encrypts the passwords in place, and serializes the settings into one
 * registration operation that targets every requested device. GetDeviceRegistrationTaskStatus
 * merges the task manager's progress with the counts of devices that the data access layer records
 * for the task. Each dependency is resolved from the IoC container the first time it is used.
 */
namespace SyreVo.Service.DeviceRegistration.Services {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using OBROVIK.Utility.Common.Security;
    using OBROVIK.Utility.Common.Security.Abstract;
    using OBROVIK.Utility.Common.Security.Logger;
    using OBROVIK.Utility.Communication.Clients.Abstract;
    using OBROVIK.Utility.Communication.Helpers;
    using OBROVIK.Utility.DomainModel.Service;
    using OBROVIK.Utility.DomainModel.TaskManager;
    using OBROVIK.Utility.DomainModel.TaskManager.Enum;
    using OBROVIK.Utility.Ioc;

    using SyreVo.DataAccess.Data.Abstract;
    using SyreVo.Utility.DomainModel.DeviceRegistration;
    using SyreVo.Utility.DomainModel.DeviceRegistration.Enums;
    using SyreVo.Utility.DomainModel.DeviceRegistration.RequestModels;
    using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;
    using SyreVo.Worker.DeviceRegistration.Services;

    using OBROVIK.DataAccess.Data.Abstract;

    using Microsoft.Extensions.Logging;

    public class DeviceRegistrationService : IDeviceRegistrationService {
        /// <summary>
        /// Configuration key for the connection mode settings that GetDeviceRegistrationPresets
        /// reads.
        /// </summary>
        private const string RegistrationSettingsKey = "gw-registration-settings";

        /// <summary>
        /// A single static instance shared by every service instance and used only by
        /// EncryptPasswords.
        /// </summary>
        private static readonly IEncryption _encryptor = EncryptWithRijndaelAlgorithm.Instance;


        /// <summary>
        /// Each Lazy field resolves its dependency from the container on the first access through
        /// its property, not when the service is constructed.
        /// </summary>
        private readonly Lazy<ITaskManagerClient> _lazyTaskClient = IoC.Instance().GetLazy<ITaskManagerClient>();
        private ITaskManagerClient _taskManagerClient => _lazyTaskClient.Value;

        private readonly Lazy<IDeviceRegistrationDataAccess> _lazyDeviceRegistrationDataAccess = IoC.Instance().GetLazy<IDeviceRegistrationDataAccess>();
        private IDeviceRegistrationDataAccess _registrationDataAccess => _lazyDeviceRegistrationDataAccess.Value;

        private readonly Lazy<ISystemConfigurationDataAccess> _lazyISystemConfigurationDataAccess = IoC.Instance().GetLazy<ISystemConfigurationDataAccess>();
        private ISystemConfigurationDataAccess _confDataAccess => _lazyISystemConfigurationDataAccess.Value;

        private readonly Lazy<IDeviceRegistrationWorkerService> _lazyIDeviceRegistrationWorkerService = IoC.Instance().GetLazy<IDeviceRegistrationWorkerService>();
        private IDeviceRegistrationWorkerService _workerService => _lazyIDeviceRegistrationWorkerService.Value;

        private readonly Lazy<ILoggingRuleFactory> _lazyLoggingRuleFactory = IoC.Instance().GetLazy<ILoggingRuleFactory>();
        private ILoggingRuleFactory _loggingRuleFactory => _lazyLoggingRuleFactory.Value;

        private readonly Lazy<ILogger<DeviceRegistrationService>> _lazyLogger = IoC.Instance().GetLazy<ILogger<DeviceRegistrationService>>();
        private ILogger<DeviceRegistrationService> _logger => _lazyLogger.Value;


        public async Task<int?> CreateTask(SyreVo.Utility.DomainModel.DeviceRegistration.RequestModels.DeviceRegistrationRequest registrationRequest, string createdByUserLogin) {
            // The request is cloned before masking so that replacing passwords for the log does
            // not change the request that gets scheduled.
            if (_loggingRuleFactory.RegistrationParameters.CheckRequest(registrationRequest)) {
                var cloned = registrationRequest.Clone();
                // If any link in the chain is null, the comparison is null > 0, which is false, so
                // missing and empty passwords are both skipped.
                if (cloned?.RegistrationSettings?.ManagerCredentials?.Password?.Length > 0) {
                    cloned.RegistrationSettings.ManagerCredentials.Password =
                        SecureLoggerExtension.FormatAsSecureString($"{cloned.RegistrationSettings.ManagerCredentials.Password:hash}");
                }

                if (cloned?.RegistrationSettings?.DaSettings?.ProxySettings?.Password?.Length > 0) {
                    cloned.RegistrationSettings.DaSettings.ProxySettings.Password =
                        SecureLoggerExtension.FormatAsSecureString($"{cloned.RegistrationSettings.DaSettings.ProxySettings.Password:hash}");
                }

                _logger.SecureLogError($"RegistrationParametersLoggingRule: {cloned:json-hidden}");
            }
            // This must run before EncryptPasswords so that a password filled in here is encrypted
            // along with the others.
            TryAddProxySettingsPassword(registrationRequest);

            // Encryption changes the caller's request objects, so after the call they hold the
            // encrypted values.
            EncryptPasswords(registrationRequest.RegistrationSettings);

            string taskName = await _taskManagerClient.GenerateTaskName("RegisterDevice {0}");
            _logger.LogDebug($"CreateTask(): Generated task name = {taskName}");

            ScheduleTaskRequest scheduleTaskRequest = new ScheduleTaskRequest {
                TaskName = taskName,
                Description = null,
                Schedule = TaskTrigger.ASAP,
                Persistent = true,
                TaskType = TaskType.RegisterDevices,
                Targets = registrationRequest.DeviceIds.Select(id => new OperationTarget { Target = id, TargetType = TargetType.Device }).ToList(),
                Operations = new List<Operation> {
                    new Operation {
                        Type = OperationType.RegisterDevice,
                        Parameters = JsonHelpers.Serialize(new DeviceRegistrationOptions {
                            DetailedRegistrationMethod = DetailedRegistrationMethod.ByModel,
                            RegistrationSettings = registrationRequest.RegistrationSettings
                        })
                    }
                },
                CreatedBy = createdByUserLogin
            };

            _logger.LogDebug($"CreateTask(): Registration task request: {scheduleTaskRequest}");

            // The result is returned as a non-null value, even though the return type is nullable.
            int taskId = await _taskManagerClient.ScheduleTask(scheduleTaskRequest);
            return taskId;
        }

        public async Task<DeviceRegistrationTaskStatus> GetDeviceRegistrationTaskStatus(int taskId) {
            DeviceRegistrationTaskStatus status = new DeviceRegistrationTaskStatus {
                StatusResult = await this._taskManagerClient.CheckTaskProgress(taskId),
            };

            // Newly and previously registered counts come from the data access layer, keyed by the
            // task id.
            RegisteredDevicesInTask registered = _registrationDataAccess.GetDevicesRegisteredByTask(taskId);

            status.NewlyRegistered = registered.NewlyRegistered;
            status.PreviouslyRegistered = registered.PreviouslyRegistered;

            // For example, a Failure with Registered = 3 becomes PartiallyCompleted, while a
            // Failure with Registered = 0 stays Failure. Other statuses pass through unchanged.
            if (status.StatusResult.TaskStatus == Status.Failure && registered.Registered > 0) {
                // override task status if some devices was registered, so task is completed partially
                status.StatusResult.TaskStatus = Status.PartiallyCompleted;
            }

            return status;
        }

        public DeviceRegistrationPresets GetDeviceRegistrationPresets(string deviceId = null) {
            DeviceConnectionModeSettings mode = this._confDataAccess.GetValue<DeviceConnectionModeSettings>(RegistrationSettingsKey);
            // deviceId defaults to null and is passed through unchanged.
            ProxySettings proxySettings = _workerService.GetRegistrationProxySettings(deviceId);
            // The password is cleared so the presets never return it. The null-conditional check
            // only guards against a null proxySettings.
            if (proxySettings?.Password != null) {
                proxySettings.Password = null;
            }

            return new DeviceRegistrationPresets {
                ConnectionMode = mode,
                PresetProxySettings = proxySettings
            };
        }

        /// <summary>
        /// Each of the three passwords is replaced by its encrypted form only when it is non-empty.
        /// Null or empty values are left as they are, and null settings at any level make the step
        /// do nothing.
        /// </summary>
        private void EncryptPasswords(SyreVo.Utility.DomainModel.TmmsIntegration.RegistrationSettings registrationSettings) {
            string tmPassword = registrationSettings?.ManagerCredentials?.Password;
            if (!string.IsNullOrEmpty(tmPassword)) {
                registrationSettings.ManagerCredentials.Password = _encryptor.Encrypt(tmPassword);
            }

            string proxyPassword = registrationSettings?.DaSettings?.ProxySettings?.Password;
            if (!string.IsNullOrEmpty(proxyPassword)) {
                registrationSettings.DaSettings.ProxySettings.Password = _encryptor.Encrypt(proxyPassword);
            }

            string deviceProxyPassword = registrationSettings?.DaSettings?.Version11AndEarlier?.CommandCenterCredentials?.Password;
            if (!string.IsNullOrEmpty(deviceProxyPassword)) {
                registrationSettings.DaSettings.Version11AndEarlier.CommandCenterCredentials.Password = _encryptor.Encrypt(deviceProxyPassword);
            }
        }

        private void TryAddProxySettingsPassword(DeviceRegistrationRequest request) {
            // The password is filled in only when proxy settings exist, exactly one device is
            // requested, and the password is null. An empty string is kept. If the worker service
            // returns no settings for that device, the password stays null.
            if (request.RegistrationSettings?.DaSettings?.ProxySettings != null && request.DeviceIds.Count == 1 &&
                request.RegistrationSettings.DaSettings.ProxySettings.Password == null) {
                request.RegistrationSettings.DaSettings.ProxySettings.Password =
                    _workerService.GetRegistrationProxySettings(request.DeviceIds.First())?.Password;
            }
        }

    }
}
