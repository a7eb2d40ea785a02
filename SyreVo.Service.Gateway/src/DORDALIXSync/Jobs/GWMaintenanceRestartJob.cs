/*
 * Clustered job bound to the gateway maintenance restart scheduler. Its Execute awaits an already
 * completed task and returns. The private helper builds a GWMaintenanceRestart application event
 * and posts it to the rule manager.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Event.EventArgsModel;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;
using SyreVo.Service.Gateway.Service.Abstract;
using Quartz;
using System;
using System.Threading.Tasks;

using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Communication.Routes;
using Newtonsoft.Json;
using QuartzEntities = OBROVIK.Utility.Scheduler.Environment;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs
{
    public class GWMaintenanceRestartJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.GWMaintenanceRestartScheduler;

        public async Task Execute(IJobExecutionContext context)
        {
            // Awaiting Task.CompletedTask finishes at once, so a triggered run does no work.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Builds a GWMaintenanceRestartEventModel with ResetGateway set and serializes it as JSON
        /// into the event's EventArgs.Value. The event type appears both on the model and on the
        /// outer ApplicationEvent.
        /// </summary>
        private async Task RasieGWMaintenaceEvent()
        {           
            var eventModel = new GWMaintenanceRestartEventModel();
            eventModel.EventType = ApplicationEventType.GWMaintenanceRestart;
            eventModel.ResetGateway = true;
            var applicationEvent = new ApplicationEvent()
            {
                EventType = ApplicationEventType.GWMaintenanceRestart,

                EventArgs = new ApplicationEventArgs()
                {
                    Value = JsonConvert.SerializeObject(eventModel)
                }
            };
            // The rule manager endpoint is resolved through its client on each call.
            var ruleManager = await IoC.Instance().Get<IRuleManagerClient>().GetServiceEndpoint();
            // The route is built from the endpoint text plus the relative path "events/report".
            string url = RuleRoutes.TaskRouteHelper(ruleManager.ToString(), $"events/report");
            var response = await PostHelper.PostRequest(url, applicationEvent);
           
        }               
    }
}
