/*
 * Quartz job that forwards a list of device ids to the license manager service to schedule counter
 * and consumable data collection. It reads the ids from the job data map and looks up the license
 * manager endpoint through the registry client. From that endpoint it builds two task URLs and
 * posts the same id list to each in turn. Each response body is logged only when the reply is HTTP
 * 200.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using SyreVo.Utility.Communication.Routes;
using Quartz;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs
{
    public class DeviceDataJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.DeviceDataJobScheduler;

        public async Task Execute(IJobExecutionContext context)
        {
            var logger = IoC.Instance().Get<ILogger<DeviceDataJob>>();
            logger.LogDebug("Device data sync job started at (UTC Time) " + DateTime.UtcNow.ToString("MM/dd/yy H:mm:ss"));
            logger.LogDebug("Device data sync job started at (Local time) " + DateTime.Now.ToString("MM/dd/yy H:mm:ss"));

            // The "as" cast gives null when the key is missing or holds something other than a
            // List<string>.
            var deviceIds = context.JobDetail.JobDataMap.Get(SyncConstants.DeviceIds) as List<string>;
            // Each id is passed through LogProtector.Hash before joining, so the log lists hashed
            // values rather than raw ids.
            logger.LogDebug("The devices executed by the Device data sync job:" + string.Join(",", deviceIds?.Select(x => LogProtector.Hash(x))));
            // The registry lookup is awaited on every run; its ServiceEndpoint is the base for
            // both URLs below.
            var service = await IoC.Instance().Get<IRegistryClient>().GetService(ServiceName.LicenseManager);
            var postCountersUrl = TmmsIntegrationRoutes.GetScheduleCountersTaskUrl(service.ServiceEndpoint.ToString());
            var postConsumablesUrl = TmmsIntegrationRoutes.GetScheduleConsumablesTaskUrl(service.ServiceEndpoint.ToString());

            // The counters post runs first and is awaited, so the two requests are sent one after
            // the other, not concurrently.
            var postCountersResponse =
                await PostHelper.PostRequest(postCountersUrl, deviceIds);
            // A response other than OK is not logged and does not stop the consumables post that
            // follows.
            if (postCountersResponse.StatusCode == HttpStatusCode.OK)
            {
                logger.LogDebug("Device counter data sync created = [" + await postCountersResponse.Content.ReadAsStringAsync() + "]");
            }
            var postConsumablesResponse =
                await PostHelper.PostRequest(postConsumablesUrl, deviceIds);
            if (postConsumablesResponse.StatusCode == HttpStatusCode.OK)
            {
                logger.LogDebug("Device consumables data sync created = [" +
                                 await postConsumablesResponse.Content.ReadAsStringAsync() + "]");
            }

        }
    }
}
