/*
 * Keeps periodic IPv4 map discovery going by reacting to finished tasks. A TaskFinished event
 * whose task included the Discovery operation leads to a task-manager lookup of that task's stored
 * definition, whose first operation's parameters are read back as a discovery request. For
 * periodic IPv4 map discoveries, the handler schedules the next one-time run one stored interval
 * ahead and then removes unregistered devices. Because the new job is one-time, the repetition
 * comes from this handler scheduling a successor each time a run finishes.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.DomainModel;
using OBROVIK.Utility.DomainModel.AspNetCore.Mvc;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Event.EventArgsModel;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.EventBase.Controllers;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;

using System;
using System.Collections.Generic;
using System.Linq;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Manager.Discovery.Scheduler;
using SyreVo.Utility.DomainModel.Discovery;
using OBROVIK.Utility.DomainModel.Discovery.Enums;

namespace SyreVo.Service.Discovery.Controllers
{
    [ApplicationRoute(typeof(Gateway.DiscoveryServiceDescriptor))]
    [UnhandledExceptionFilter(typeof(DiscoveryEventController))]
    public class DiscoveryEventController : EventDependendController<DiscoveryEventController>
    {
        public DiscoveryEventController(ILogger<DiscoveryEventController> logger) : base(logger)
        {

        }

        protected override void HandleNotifyEventRequest(ApplicationEvent applicationEvent)
        {
            if (applicationEvent.EventType == ApplicationEventType.TaskFinished)
            {
                // The event arguments carry the finished task as JSON; every other event type is
                // ignored.
                var persistTaskFinishedEventModel = JsonConvert.DeserializeObject<PersisTaskFinishedEventModel>(applicationEvent.EventArgs.Value);
                if (persistTaskFinishedEventModel.OperationTypes.Contains(OperationType.Discovery))
                {
                    var taskManagerClient = IoC.Instance().GetRequiredService<ITaskManagerClient>();
                    // .Result blocks the handler until the task manager replies; the task's JSON
                    // definitions are then parsed into a schedule request to recover the discovery
                    // parameters.
                    var taskDetails = taskManagerClient.GetTaskDetailsWithResult(persistTaskFinishedEventModel.TaskId).Result;
                    ScheduleTaskRequest scheduleTaskRequest = JsonConvert.DeserializeObject<ScheduleTaskRequest>(taskDetails.TaskDetails.JsonDefinitions);
                    // Only the first operation is read, so its parameters must hold the discovery
                    // request; an empty operation list throws here.
                    var discoveryParams = scheduleTaskRequest.Operations[0].Parameters;
                    DiscoveryTaskRequest discoveryTaskRequest = JsonConvert.DeserializeObject<DiscoveryTaskRequest>(discoveryParams);
                    if (discoveryTaskRequest.DiscoveryType == DiscoveryType.PeriodicIpv4MapDiscovery)
                    {
                        // Rescheduling happens before the device cleanup, so a failure while
                        // deleting still leaves the next run scheduled.
                        RescheduleDiscovery(scheduleTaskRequest, discoveryTaskRequest);
                        var deviceDataAccess = IoC.Instance().GetRequiredService<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess>();
                        deviceDataAccess.DeleteUnregisteredDevices();
                    }
                }
            }
        }

        private void RescheduleDiscovery(ScheduleTaskRequest scheduleTaskRequest, DiscoveryTaskRequest discoveryTaskRequest)
        {
            var gatewayDataAccess = IoC.Instance().GetRequiredService<IGatewayDataAccess>();
            int discoveryIntervalInHours = gatewayDataAccess.GetDiscoveryInterval();
            // Local time plus the stored interval: a run finishing at 10:00 with an interval of 24
            // is next scheduled for 10:00 the following day.
            DateTime nextJobStartTime = DateTime.Now.AddHours(discoveryIntervalInHours);
            JobSchedule jobSchedule = new JobSchedule
            {
                Type = ScheduleType.OneTime,
                JobStartTime = nextJobStartTime
            };
            // Only the first target's discovery details are carried forward; with no targets this
            // is null and no next run is scheduled.
            var discoveryDetails = discoveryTaskRequest.DiscoveryDetailsToTargets.Select(x => x.Key).FirstOrDefault();
            //update last refresh time
            if (discoveryDetails != null)
            {
                // Stamps the details with the current UTC time in Unix seconds before they are
                // passed to the next job.
                discoveryDetails.LastRefreshTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                var discoveryJobArgs = new JobArguments
                {
                    Arguments = new Dictionary<string, object>
                    {
                        {"DiscoveryDetails", discoveryDetails},
                        {"CreatedBy", scheduleTaskRequest.CreatedBy}
                    }
                };
                var clusteredScheduler = IoC.Instance().Get<IClusteredScheduler>();
                clusteredScheduler.ScheduleJob<DiscoveryJob>(discoveryJobArgs, jobSchedule);
            }
        }
    }
}
