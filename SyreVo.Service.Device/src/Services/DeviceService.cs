/*
 * Turns device requests into immediate task-manager tasks and handles a CSV-driven password
 * import. When a gateway finishes polling, it takes the task's targets, keeps only registered
 * devices, and schedules a post task for each polled category. The devices posted are those whose
 * last post completed and those being polled for the first time. A password CSV is first uploaded
 * to file storage by ParseDevicePasswordsCsv, and the returned file id is later given to
 * SetPasswordsFromCsv, which reads, imports and deletes that stored file. Every task is created
 * through one private helper, which returns null when scheduling throws.
 */
using KDM.Service.Device.Filters.Abstract;
using KDM.Worker.DeviceSettings.Services.PropertiesInfo.Abstract;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Event.EventArgsModel;
using OBROVIK.Utility.DomainModel.ImportFiles.CSV;
using OBROVIK.Utility.DomainModel.Polling.Enum;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.FileStorage;
using OBROVIK.Utility.FileStorage.Models;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.Models;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Device.Services.Abstract;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.TmmsIntegration;
using SyreVo.Worker.Device.Import;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SyreVo.Service.Device.Services
{
    public class DeviceService : IDeviceService
    {
        readonly ILogger<DeviceService> _logger;
        /// <summary>
        /// The storage and data-access dependencies are fetched from the container lazily, so
        /// nothing is resolved until a method first uses them.
        /// </summary>
        private readonly Lazy<IFileStorage> lazyFileStorage = IoC.Instance().GetLazy<IFileStorage>();

        private IFileStorage fileStorage => lazyFileStorage.Value;

        private readonly IDeviceFilterService filterService;
        private readonly IDeviceSettingsDeviceInfoService settingService;
        /// <summary>
        /// This is the SyreVo device data access, used for the password import;
        /// GetRegisteredDevices resolves a different IDeviceDataAccess from the OBROVIK namespace.
        /// </summary>
        private readonly Lazy<IDeviceDataAccess> _lazyDeviceDataAccess = IoC.Instance().GetLazy<IDeviceDataAccess>();
        protected IDeviceDataAccess _deviceDataAccess => _lazyDeviceDataAccess.Value;

        public DeviceService(
            ILogger<DeviceService> logger,
            IDeviceFilterService filterService,
            IDeviceSettingsDeviceInfoService settingService)
        {
            this._logger = logger;
            this.filterService = filterService;
            this.settingService = settingService;
        }

        public async Task<int?> UpdateCommunicationSettings(UpdateCommunnicationSettingsModel model, string createdBy)
        {
            var operationType = OperationType.UpdateCommunicationSettings;

            // The passwords must be encrypted before serialization, because the serialized model
            // is what the task carries; reversing these two lines would put plain passwords into
            // the task parameters.
            this.EncryptPasswords(model.Settings);
            var parameters = JsonHelpers.Serialize(model);

            // The task targets the service itself rather than devices, and the result is the new
            // task id, or null if scheduling failed.
            var task = await this.CreateImmediateTask(operationType, parameters, createdBy);
            return task;
        }

        public async Task HandleGWPollingCompletedEvent(GWPollingCompletedEventModel eventModel)
        {
            // Only the keys of the category map are read; the device lists in its values are
            // ignored, and devices are taken from the task named by TaskId.
            bool isPollCountersTask = eventModel.DeviceIds.ContainsKey(PollingCategory.Counters);
            bool isPollConsumablesTask = eventModel.DeviceIds.ContainsKey(PollingCategory.Consumables);
            bool isPollAlertsTask = eventModel.DeviceIds.ContainsKey(PollingCategory.Alerts);
            bool isPollUsbTask = eventModel.DeviceIds.ContainsKey(PollingCategory.Usbs);

            // The check skips serializing the whole event model when debug logging is off.
            if (_logger.IsEnabled(LogLevel.Debug))
            {
                _logger.LogDebug(" HandleGWPollingCompletedEvent(): " + JsonConvert.SerializeObject(eventModel));
            }
            _logger.LogDebug($"HandleTemporaryTaskFinishedEvent() isPollCountersTask={isPollCountersTask} isPollConsumablesTask={isPollConsumablesTask} isPollAlertsTask={isPollAlertsTask}");

            // An event with none of the four polling categories needs no posting, so the handler
            // returns before calling the task manager.
            if (!(isPollCountersTask || isPollConsumablesTask || isPollAlertsTask || isPollUsbTask))
            {
                _logger.LogDebug("HandleTemporaryTaskFinishedEvent() not polling task was handled. Exiting handler.");
                return;
            }

            var deviceIds = await this.GetRegisteredDevices(eventModel.TaskId);

            if (!deviceIds.Any())
            {
                _logger.LogDebug("HandleTemporaryTaskFinishedEvent() no devices to post");
                return;
            }

            _logger.LogDebug("HandleTemporaryTaskFinishedEvent() list of registered devices = " + string.Join(",", deviceIds.Select(x => LogProtector.Hash(x))));

            var dataAccess = IoC.Instance().Get<ITmmsIntegrationDataAccess>();
            // The previous post results are read once for all registered devices and shared by
            // every PostProperties call below.
            var postResults = dataAccess.GetPostTaskResult(deviceIds.ToArray());

            if (isPollCountersTask)
            {
                await PostProperties(deviceIds, postResults, OperationType.PollCounters, OperationType.PostCountersV3,
                    OperationStatusInfo.PostCountersSkipped);
            }

            if (isPollConsumablesTask)
            {
                await PostProperties(deviceIds, postResults, OperationType.PollConsumables, OperationType.PostConsumablesV3,
                    OperationStatusInfo.PostConsumablesSkipped);
            }

            if (isPollAlertsTask)
            {
                await PostProperties(deviceIds, postResults, OperationType.PollAlerts, OperationType.PostAlertsV3,
                    OperationStatusInfo.PostAlertsSkipped);
            }

            // A USB poll posts counters, consumables and alerts, in addition to any posts already
            // made for categories keyed in the same event.
            if (isPollUsbTask)
            {
                await PostProperties(deviceIds, postResults, OperationType.PollCounters, OperationType.PostCountersV3, OperationStatusInfo.PostCountersSkipped);
                await PostProperties(deviceIds, postResults, OperationType.PollConsumables, OperationType.PostConsumablesV3, OperationStatusInfo.PostConsumablesSkipped);
                await PostProperties(deviceIds, postResults, OperationType.PollAlerts, OperationType.PostAlertsV3, OperationStatusInfo.PostAlertsSkipped);
            }
        }

        public async Task<int?> CreateRefreshDeviceDataTask(IEnumerable<string> deviceIds, string createdBy)
        {
            OperationType operationType = OperationType.RefreshDeviceData;

            return await CreateImmediateTask(deviceIds, operationType, createdBy: createdBy);
        }

        private async Task<IEnumerable<string>> GetRegisteredDevices(int taskId)
        {
            var taskManager = IoC.Instance().Get<ITaskManagerClient>();
            var task = await taskManager.GetTaskDetailsWithResult(taskId);

            var deviceDataAccess = IoC.Instance().Get<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess>();
            List<string> deviceIds = new List<string>();

            // Device targets are taken as they are, and a USB host target is expanded to its
            // registered USB device ids. Targets of any other type contribute nothing, and the
            // same id can appear more than once.
            foreach (var target in task.TaskDetails.Targets)
            {
                if (target.TargetType == TargetType.Device)
                {
                    deviceIds.Add(target.Target);
                }
                else if (target.TargetType == TargetType.UsbHost)
                {
                    deviceIds.AddRange(deviceDataAccess.GetRegisteredUsbDeviceIds(target.Target));
                }
            }

            _logger.LogDebug("HandleTemporaryTaskFinishedEvent() deviceIds from taskManagerClient =" + string.Join(",", deviceIds.Select(x => LogProtector.Hash(x))));

            // Registration status filters the list, so an unregistered device never gets a post
            // task; a null answer gives an empty list, which the caller treats as nothing to post.
            var registeredDeviceOutput = IoC.Instance().Get<IDeviceRegistrationDataAccess>().GetRegistrationStatuses(deviceIds);
            if (registeredDeviceOutput == null)
            {
                return new List<string>();
            }
            return registeredDeviceOutput.Where(rs => rs.IsRegistered).Select(rs => rs.DeviceId);
        }

        public async Task<bool> IsSupportedDeviceSettingAsync(string deviceId)
        {
            // A null filter result counts as passing; only a result whose status is not Success
            // rejects the device.
            var filterResult = await this.filterService.ValidateDevicesForDsAsync(deviceId, SubOperationType.GetDeviceCapabilities);
            if (filterResult != null && filterResult.Status != OperationExecutionStatus.Success)
                return false;

            var modelInfo = await this.settingService.GetDeviceModelInfoAsync(deviceId);
            // A device counts as supported when its model reports at least one supported property.
            return modelInfo.SupportedProperties.Count > 0;
        }

        /// <summary>
        /// Picks the devices that need a post task of one kind and tags that task with why it was
        /// made. A retry covers devices whose earlier post of this kind completed and was not
        /// skipped. A restart covers devices polled for the first time for this post operation.
        /// </summary>
        private async Task PostProperties(IEnumerable<string> deviceIds, IEnumerable<PostTaskResult> postResults, OperationType pollOperation, OperationType postOperation, OperationStatusInfo skippedStatus)
        {
            var postRequestOrigin = new PostRequestOrigin();

            // The query is not run here; Count and Union below each run it over postResults again.
            IEnumerable<string> repostTargets = postResults.Where(x =>
                    x.OperationType == postOperation &&
                    x.OperationStatus == OperationStatus.Completed &&
                    x.OperationStatusInfo != skippedStatus)
                .Select(x => x.DeviceId);

            if (repostTargets.Count() > 0)
            {
                postRequestOrigin.IsRetry = true;
            }

            _logger.LogDebug($"PostProperties() postOperation={postOperation} pollOperation={pollOperation} skippedStatus={skippedStatus}");
            _logger.LogDebug($"PostProperties() repostTargets=" + string.Join(",", repostTargets));
            _logger.LogDebug("PostProperties() deviceIds=" + string.Join(",", deviceIds.Select(x => LogProtector.Hash(x))));

            var targetIds = IoC.Instance().Get<ITmmsIntegrationDataAccess>().GetFirstPolledDevices(deviceIds.ToArray(), postOperation);

            _logger.LogDebug("HandleTemporaryTaskFinishedEvent() listOfFirstPolledDevices targetIds=" + string.Join(",", targetIds.Select(x => LogProtector.Hash(x))));

            if (targetIds.Count() > 0)
            {
                postRequestOrigin.IsRestart = true;
            }

            // Union removes duplicates. For example, repost targets {A, B} and first-polled {B, C}
            // give one task for A, B and C, with IsRetry and IsRestart both true.
            var devices = repostTargets.Union(targetIds).ToArray();
            if (devices.Any())
            {
                _logger.LogDebug($"PostProperties() {postOperation}: {string.Join(", ", devices.Select(x => LogProtector.Hash(x)))} creating post task");
                
                // The returned task id is not used, so a scheduling failure here is only logged by
                // the helper.
                await this.CreateImmediateTask(devices, postOperation, JsonHelpers.Serialize(postRequestOrigin));
            }
        }

        private async Task<int?> CreateImmediateTask(IEnumerable<string> deviceIds, OperationType operationType, string parameters = null, string createdBy = null)
        {
            // Each device becomes its own Device target inside one task holding a single
            // operation, and the operation type's name is used as the task name.
            List<OperationTarget> targets = deviceIds.Select(x => new OperationTarget { TargetType = TargetType.Device, Target = x }).ToList();
            List<Operation> operations = new List<Operation> { new Operation { Type = operationType, Parameters = parameters } };
            
            return await CreateImmediateTask(targets, operations, operationType.ToString(), createdBy, false);
        }

        private async Task<int?> CreateImmediateTask(OperationType operationType, string parameters = null, string createdBy = null)
        {
            List<Operation> operations = new List<Operation> { new Operation { Type = operationType, Parameters = parameters } };
            // A service-level task has one target whose Target string is the enum name of
            // TargetType.Service.
            List<OperationTarget> targets = new List<OperationTarget> { new OperationTarget { Target = TargetType.Service.ToString(), TargetType = TargetType.Service } };

            return await CreateImmediateTask(targets, operations, operationType.ToString(), createdBy, false);
        }

        public async Task<UploadFileResponse<DeviceAdminAuthCsvColumnType>> ParseDevicePasswordsCsv(IFormFile file)
        {
            if(file != null)
            {
                var import = new CommunicationDevicePasswordImport();

                // The map example is built from the uploaded file before the file is stored, so a
                // null result returns early and nothing is uploaded.
                var response = import.GetMapExample(file);
                if (response == null)
                {
                    return null;
                }

                if (response.Examples != null)
                {
                    // When exactly one example is returned, map entry 1 is reset to Undefined.
                    if (response.Examples.Count() == 1)
                    {
                        response.Map[1] = DeviceAdminAuthCsvColumnType.Undefined;
                    }
                }

                // The stored file's unique id is returned in the response so that
                // SetPasswordsFromCsv can find the same file later.
                response.FileId = await UploadFile(file);
                return response;
            }
            return null;
        }

        public async Task<DeviceAuthSettingsUpdated> SetPasswordsFromCsv(ImportRequest<int> request)
        {
            // The mapping must have one entry per DeviceAdminAuthCsvColumnType member with a value
            // of zero or more. For instance, three members with one of them negative would require
            // exactly two entries. Any failed check returns null.
            if(request != null && request.Mapping != null && request.Mapping.Count() == Enum.GetValues(typeof(DeviceAdminAuthCsvColumnType)).Cast<DeviceAdminAuthCsvColumnType>().Count(x => x >= 0) && request.FileId != null)
            {
                var storedFile = this.fileStorage.RetrieveFile(request.FileId);

                if (storedFile != null)
                {
                    // The file content is taken from the retrieval's Result rather than awaited.
                    var file = storedFile.Result;

                    if (file != null)
                    {
                        var result = new Dictionary<string, string>();
                        var import = new CommunicationDevicePasswordImport();
                        var isSettingsUpdated = new DeviceAuthSettingsUpdated();

                        var contents = import.ExtractContents(file.FileStream);

                        if (contents != null)
                        {
                            // Mapping entry 0 is the column of the device serial number and entry
                            // 1 the column of the password, both zero-based indexes into each row.
                            int deviceSerialNumberPosition = request.Mapping[0];
                            int passwordPosition = request.Mapping[1];

                            foreach (IList<string> row in contents)
                            {
                                // A row is used only if it has more cells than the larger index.
                                // For example, positions 0 and 3 need at least four cells;
                                // shorter, empty or null rows are skipped without error.
                                if (row != null && row.Any() && row.Count() > Math.Max(deviceSerialNumberPosition, passwordPosition))
                                {
                                    // When a serial number appears more than once, the password
                                    // from the last such row is kept.
                                    if (result.ContainsKey(row[deviceSerialNumberPosition]))
                                    {
                                        result[row[deviceSerialNumberPosition]] = row[passwordPosition];
                                    }
                                    else
                                    {
                                        result.Add(row[deviceSerialNumberPosition], row[passwordPosition]);
                                    }
                                }
                            }
                            // The flag is true only if the data access reports at least one device
                            // changed.
                            isSettingsUpdated.IsAtLeastOneDeviceUpdated = _deviceDataAccess.ImportPasswords(result);
                        }

                        // The stored file is deleted whether or not any contents were extracted,
                        // so its id cannot be used again after this call.
                        await fileStorage.DeleteFile(request.FileId);

                        return isSettingsUpdated;
                    }
                }
            }
            return null;
        }

        private async Task<int?> CreateImmediateTask(List<OperationTarget> targets, List<Operation> operations, string taskName = null, string createdBy = null, bool isPersistense = false)
        {
            // Every task is immediate and has zero retries. Persistence comes from the caller, and
            // all callers here pass false.
            ScheduleTaskRequest request = new ScheduleTaskRequest
            {
                TaskName = taskName,
                CreatedBy = createdBy,
                Persistent = isPersistense,
                TaskType = TaskType.Immediate,
                Schedule = TaskTrigger.Immediate,
                Retries = 0,
                Operations = operations,
                Targets = targets
            };

            var client = IoC.Instance().Get<ITaskManagerClient>();

            // Any exception from scheduling is logged and turned into a null task id, so callers
            // receive null rather than an exception.
            try
            {
                int taskId = await client.ScheduleTask(request);

                return taskId;
            }
            catch (Exception ex)
            {
                _logger.LogError($"Failed CreateImmediateTask, ex: {ex}");
                return null;
            }
        }

        private void EncryptPasswords(CommunicationSettings settings)
        {
            IEncryption encryption = EncryptWithRijndaelAlgorithm.Instance;

            // Both passwords are replaced in place on the settings object, so the caller's model
            // holds the encrypted values afterwards.
            settings.Password = encryption.Encrypt(settings.Password);
            settings.SnmpV3Password = encryption.Encrypt(settings.SnmpV3Password);
        }

        private async Task<string> UploadFile(IFormFile file)
        {
            StoreFileResult storedResult;

            // The upload stream is disposed once StoreFile finishes, and only the storage
            // identifier is kept.
            using (Stream stream = file.OpenReadStream())
            {
                storedResult = await fileStorage.StoreFile(new FileDescriptor
                {
                    FileStream = stream,
                    FileType = FileType.PasswordCSV,
                    FriendlyFileName = "import_deviceCommunciation_passwords.csv"
                });
            }
            return storedResult.UniqueFileIdentifier;
        }
    }
}
