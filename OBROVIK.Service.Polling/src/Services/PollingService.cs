/*
 * Device polling runs in three stages. ScheduleJobs replaces all PollingJob schedules with one
 * repeating job per category, using intervals in minutes from the stored settings. Each firing
 * calls SchedulePollingTask, which asks the task manager for an immediate task running that
 * category's poll operation over every known device. The worker then calls PollAsync for each
 * device; it reads the values, stores them under a process-wide lock and schedules the alert
 * operations when alerts appeared or cleared. When a polling task finishes, HandleTaskFinished
 * posts GWPollingCompleted, listing the polled devices per category, to the rule manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController;
using KDM.Service.DeviceSettingsCore.DeviceSettingsExtractors;
using KDM.Service.DeviceSettingsCore.DeviceSettingsExtractors.Alerts;
using KDM.Service.DeviceSettingsCore.DeviceSettingsExtractors.Counters;
using KDM.Worker.Device.Helpers;
using KDM.Worker.Device.Services;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Service.Polling.Jobs;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.Communication.Routes;
using OBROVIK.Utility.DomainModel.Device.Alerts;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Event.EventArgsModel;
using OBROVIK.Utility.DomainModel.Polling;
using OBROVIK.Utility.DomainModel.Polling.Enum;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;

namespace OBROVIK.Service.Polling.Services
{
    /// <summary>
    /// Periodic polling of the devices: a job per category schedules a task with its poll operation over all devices; the
    /// worker reads and stores counters, toners or alerts of one device (a change of its alerts has them posted); a finished polling task is reported as GWPollingCompleted.
    /// </summary>
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(PollingService))]
    public class PollingService
    {
        /// <summary>
        /// Key under which the settings request is saved in, and read back from, the system
        /// configuration store.
        /// </summary>
        private const string SettingsKey = "gw-polling-settings";

        /// <summary>
        /// Static, so it serializes stores across every instance in the process, not only within
        /// the singleton.
        /// </summary>
        private static readonly object StoreLock = new object();

        /// <summary>
        /// Maps each category to its poll operation. The keys drive job scheduling, and the values
        /// give the registered operations and the matching in HandleTaskFinished.
        /// </summary>
        public static readonly Dictionary<PollingCategory, OperationType> Operations = new Dictionary<PollingCategory, OperationType>
        {
            { PollingCategory.Counters, OperationType.PollCounters },
            { PollingCategory.Consumables, OperationType.PollConsumables },
            { PollingCategory.Alerts, OperationType.PollAlerts }
        };

        /// <summary>
        /// The logger is resolved once at construction; the data-access members below are resolved
        /// from the container on every access.
        /// </summary>
        private readonly ILogger<PollingService> _logger = IoC.Instance().Get<ILogger<PollingService>>();
        private IDeviceDataAccess _deviceDataAccess => IoC.Instance().Get<IDeviceDataAccess>();
        private IPollingDataAccess _pollingDataAccess => IoC.Instance().Get<IPollingDataAccess>();
        private IDeviceWorkerService _deviceWorkerService => IoC.Instance().Get<IDeviceWorkerService>();
        private ISystemConfigurationDataAccess _configurationDataAccess => IoC.Instance().Get<ISystemConfigurationDataAccess>();

        public PollingSettingsResult GetSettings()
        {
            // When nothing is stored, the defaults are in minutes: alerts every minute, and
            // counters and toner levels hourly.
            return _configurationDataAccess.GetValue<PollingSettingsResult>(SettingsKey)
                ?? new PollingSettingsResult { AlertsFrequency = 1, CounterFrequency = 60, TonerLevelFrequency = 60, DeviceInformationFrequency = 1440, UsbDeviceInfoFreq = 10 };
        }

        public void SetSettings(ModifyPollingSettingsRequest request)
        {
            // The request object is stored as-is under the key, and GetSettings later reads it as
            // PollingSettingsResult. Rescheduling then applies the new frequencies at once.
            _configurationDataAccess.SetValue(SettingsKey, request);
            ScheduleJobs();
        }

        public void ScheduleJobs()
        {
            var scheduler = IoC.Instance().Get<IClusteredScheduler>();
            // Every existing PollingJob is removed first, so repeated calls do not pile up
            // duplicate schedules.
            scheduler.UnscheduleJobs<PollingJob>(scheduler.GetClusteredJobs<PollingJob>().Result.Select(x => x.Key.Name));
            var settings = GetSettings();
            foreach (var category in Operations.Keys)
            {
                // For example, CounterFrequency 60 gives a 60-minute interval. Any category other
                // than counters and consumables takes AlertsFrequency.
                var interval = TimeSpan.FromMinutes(category == PollingCategory.Counters ? settings.CounterFrequency
                    : category == PollingCategory.Consumables ? settings.TonerLevelFrequency : settings.AlertsFrequency);
                // The first run comes one interval after now, not immediately. After a settings
                // change with CounterFrequency 60, the next counters poll is an hour away.
                scheduler.ScheduleJob<PollingJob>(new JobArguments { Arguments = new Dictionary<string, object> { { PollingJob.CategoryKey, category.ToString() } } },
                    new JobSchedule { Type = ScheduleType.Repetitive, JobStartTime = DateTime.UtcNow.Add(interval), RepetitionInterval = interval });
            }
        }

        public async Task SchedulePollingTask(PollingCategory category)
        {
            // Every device with connection parameters becomes a target. With no devices, no task
            // is created.
            var targets = _deviceDataAccess.GetAllDevicesConnectionParams().Keys.Select(x => new OperationTarget { TargetType = TargetType.Device, Target = x }).ToList();
            if (targets.Count == 0)
            {
                return;
            }
            var operationType = Operations[category];
            // One task covers all devices, and its name is the operation's name, for example
            // "PollCounters".
            int taskId = await ScheduleImmediateTask(operationType.ToString(), new List<Operation> { new Operation { Type = operationType } }, targets);
            _logger.LogDebug($"SchedulePollingTask(): task {taskId} {operationType} on {targets.Count} devices");
        }

        public async Task HandleTaskFinished(PersisTaskFinishedEventModel eventModel)
        {
            // Keeps the categories whose poll operation appears in the finished task; a task with
            // none of them is ignored. A task containing PollAlerts yields the Alerts category.
            var categories = Operations.Where(x => eventModel.OperationTypes.Contains(x.Value)).Select(x => x.Key).ToList();
            if (categories.Count == 0)
            {
                return;
            }
            var task = await IoC.Instance().Get<ITaskManagerClient>().GetTaskDetailsWithResult(eventModel.TaskId);
            // The task's targets are fetched from the task manager, because the event carries only
            // the task id and operation types.
            var deviceIds = task.TaskDetails.Targets.Where(x => x.TargetType == TargetType.Device).Select(x => x.Target).ToList();
            // Every matched category maps to the same list: all device targets of the task,
            // whether or not their poll succeeded.
            var args = new GWPollingCompletedEventModel { TaskId = eventModel.TaskId, DeviceIds = categories.ToDictionary(x => x, x => deviceIds) };
            var url = RuleRoutes.TaskRouteHelper((await IoC.Instance().Get<IRuleManagerClient>().GetServiceEndpoint()).ToString(), "events/report");
            var response = await PostHelper.PostRequest(url, new ApplicationEvent { EventType = ApplicationEventType.GWPollingCompleted, EventArgs = new ApplicationEventArgs { Value = JsonConvert.SerializeObject(args) } });
            // Only the response's status code is logged; it is not checked here.
            _logger.LogDebug($"HandleTaskFinished(): GWPollingCompleted for task {eventModel.TaskId}: {response.StatusCode}");
        }

        /// <summary>A change of the device's alerts runs the operations that the TMMS integration gives for alerts (their post).</summary>
        private async Task ScheduleAlertOperations(string deviceId)
        {
            // The endpoint is looked up from the registry on every call.
            var endpoint = (await IoC.Instance().Get<IRegistryClient>().GetService(ServiceName.LicenseManager)).ServiceEndpoint.ToString();
            var operations = await PostHelper.GetRequest<List<Operation>>(RuleRoutes.TaskRouteHelper(endpoint, "alerts/operations"));
            // An immediate task, named AlertsChanged, that targets only this device.
            int taskId = await ScheduleImmediateTask("AlertsChanged", operations, new List<OperationTarget> { new OperationTarget { TargetType = TargetType.Device, Target = deviceId } });
            _logger.SecureLogDebug($"ScheduleAlertOperations(): task {taskId} for the changed alerts of device {deviceId:hash}");
        }

        private static Task<int> ScheduleImmediateTask(string taskName, List<Operation> operations, List<OperationTarget> targets)
        {
            // Every task created here is immediate and one-shot; the returned value is the task id
            // from the task manager.
            return IoC.Instance().Get<ITaskManagerClient>().ScheduleTask(new ScheduleTaskRequest
            {
                TaskName = taskName,
                TaskType = TaskType.Immediate,
                Schedule = TaskTrigger.Immediate,
                Operations = operations,
                Targets = targets
            });
        }

        /// <summary>Polls one category of values of the device and stores them; false when the device did not give them.</summary>
        public async Task<bool> PollAsync(string deviceId, OperationType operationType)
        {
            try
            {
                // Any exception from the lookups, the device reads, storing or alert scheduling is
                // caught below and turns into false.
                var deviceAdaptorParams = _deviceDataAccess.GetDeviceAdaptorParams(deviceId);
                var deviceProperties = _deviceDataAccess.GetDeviceProperties(deviceId);
                IDeviceController deviceController = DeviceController.GetController(deviceAdaptorParams);
                Action store = null;
                IEnumerable<CurrentDeviceAlert> newAlerts = null, completedAlerts = null;
                switch (operationType)
                {
                    case OperationType.PollCounters:
                        var counters = await new GatewayCountersExtractor(deviceId, deviceAdaptorParams.IpAddress, deviceController, deviceAdaptorParams, deviceProperties.Capability.IsColor, false).ExtractPropertiesAsync(false);
                        // Values are stored only when counters were read and, for devices that are
                        // not Jalrovik, the controller reports the MPS counter poll as successful.
                        // The == true check treats a null report as failure.
                        if (counters != null && (deviceAdaptorParams.IsJalrovikDevice() || deviceController.MpsCountersPolledSuccessfuly() == true))
                        {
                            // The write is deferred into a closure, so the device reads above stay
                            // outside StoreLock and only the store runs under it.
                            store = () => { _pollingDataAccess.IncrementPollingCounters(deviceId); _deviceWorkerService.UpdateDeviceCountersGateway(deviceId, counters); };
                        }
                        break;
                    case OperationType.PollConsumables:
                        var tonersGateway = await new TonersGatewayExtractor(deviceController, deviceAdaptorParams.IpAddress, deviceProperties.Capability.IsColor).ExtractPropertiesAsync(false);
                        if (tonersGateway != null && (deviceAdaptorParams.IsJalrovikDevice() || deviceController.MpsConsumablesPolledSuccessfuly() == true))
                        {
                            // Same pattern as counters: the polling count is incremented and the
                            // toner levels are saved together under the lock.
                            store = () => { _pollingDataAccess.IncrementPollingConsumables(deviceId); _deviceWorkerService.UpdateTonersGateway(deviceId, tonersGateway); };
                        }
                        break;
                    case OperationType.PollAlerts:
                        // A null result becomes an empty DeviceAlertsInfo, so alerts are always
                        // stored and PollAlerts returns true unless something throws.
                        var alertsResultObj = await new AlertsExtractor(deviceAdaptorParams.IpAddress, deviceController).ExtractPropertiesAsync(false) ?? new DeviceAlertsInfo();
                        if (!deviceAdaptorParams.IsJalrovikDevice())
                        {
                            // For devices that are not Jalrovik, virtual alerts derived from the
                            // latest stored toner levels are added to the alerts read before the
                            // merge.
                            alertsResultObj.Alerts.AddRange(deviceController.GetMergedCompetitorVirtualAlerts(_deviceDataAccess.GetLatestTonersGateway(deviceId), alertsResultObj.Alerts).NewCurrentAlerts);
                        }
                        // The merge fills newAlerts and completedAlerts through out parameters;
                        // they stay null until store has run.
                        store = () => { _pollingDataAccess.IncrementPollingAlerts(deviceId); _deviceWorkerService.MergeAndUpdateDeviceAlerts(deviceId, alertsResultObj, deviceProperties.BaseInfo.Status, out newAlerts, out completedAlerts); };
                        break;
                }
                if (store != null)
                {
                    // the tasks of the categories poll the same devices at the same time: their updates of a "Device" row must not overlap
                    lock (StoreLock)
                    {
                        store();
                    }
                    // Checked after the lock is released, so the alert task is scheduled without
                    // holding StoreLock.
                    if (newAlerts?.Any() == true || completedAlerts?.Any() == true)
                    {
                        await ScheduleAlertOperations(deviceId);
                    }
                    return true;
                }
                // Reached when the read gave no confirmed values, or for an operation type outside
                // the three cases handled.
                _logger.SecureLogError($"PollAsync(): Unsuccessful {operationType} of device {deviceId:hash}");
            }
            catch (Exception exception)
            {
                _logger.SecureLogError(exception, $"PollAsync(): Exception occurred during {operationType} of device {deviceId:hash}");
            }
            // False also results when the values were stored but scheduling the alert operations
            // threw.
            return false;
        }
    }
}
