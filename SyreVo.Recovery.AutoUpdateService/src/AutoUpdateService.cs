using OBROVIK.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Recovery.AutoUpdate.Scheduler.Abstract;
using SyreVo.Recovery.AutoUpdateService.Services.Abstr;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.DataAccess.Data.Common.Model;

namespace SyreVo.Recovery.AutoUpdateService
{
    public class AutoUpdateService : IAutoUpdateService
    {

        private IGatewayDataAccess _gatewayDataAccess;
        private IGatewayService _gatewayService;
        private IAutoUpdateScheduler _scheduler;
        private ICommonDataAccess _commonDataAccess;
        private ILogger<AutoUpdateService> logger;

        public AutoUpdateService(IGatewayDataAccess gatewayData, IGatewayService gatewayService, IAutoUpdateScheduler sched, ICommonDataAccess commonDataAccess, ILogger<AutoUpdateService> log)
        {
            this._gatewayDataAccess = gatewayData;
            this._gatewayService = gatewayService;
            this._scheduler = sched;
            this._commonDataAccess = commonDataAccess;
            this.logger = log;
        }

        public AutoUpgradeSetting GetAutoupdateInfo()
        {
            string key = "AutoUpgradeSetting";

            string autoUpgradeSettingJson = _gatewayDataAccess.GetGatewayPropertiesJson(key);

            if (string.IsNullOrEmpty(autoUpgradeSettingJson))
            {
                logger.LogDebug($"GetAutoupdateInfo(): no settings saved");
                return new AutoUpgradeSetting { AutoUpgrade = OnOffType.On, TimeSettingType = UpgradeTimeSettingType.DeviceRegTime, CheckTime = "00:00" };
            }

            return JsonConvert.DeserializeObject<AutoUpgradeSetting>(autoUpgradeSettingJson);
        }


        public async Task<bool> PostAutoupdateInfo(AutoUpgradeSetting setting)
        {
            var postBody = new AgentConfiguration();
            var configBody = new AgentSetting();

            //first get the disc interval
            configBody.discoveryInterval = _gatewayDataAccess.GetDiscoveryInterval();

            //post auto upgrade settings from parameter
            configBody.autoUpgradeSetting = setting;

            //get the reserved task configuration
            bool discoveryConfig = IoC.Instance().GetRequiredService<IReservedTaskService>().GetCurrnetConfiguration().IsEnabled;
            configBody.taskExecution = (discoveryConfig) ? OnOffType.On : OnOffType.Off;

            postBody.AgentSetting = configBody;

            return await _gatewayService.PostAgentConfig(postBody);
        }

        public bool SetAutoupdateInfo(AutoUpgradeSetting setting)
        {
            if (setting == null)
            {
                logger.LogDebug($"SetAutoupdateInfo(): setting model is empty");
                throw new Exception();
            }

            string checkKey = "AutoUpgradeSetting";
            string oldJson = _gatewayDataAccess.GetGatewayPropertiesJson(checkKey);

            string key = "AutoUpgradeSetting";
            string json = JsonConvert.SerializeObject(setting);
            bool ret = false;

            if (oldJson == null || oldJson == "")
            {
                ret = _gatewayDataAccess.CreateAgentProperties(key, json);
            }
            else
            {
                ret = _gatewayDataAccess.UpdateGatewayProperties(key, json);
            }

            return ret;

        }

        public void ScheduleDORDALIXSyncJob()
        {
            //get the system level quartz job entry
            var job = _commonDataAccess.GetSystemLevelQuartzJob(SystemLevelQuartzJobType.AutoUpdateKFSsync);

            //if there is no job, need to create a new job
            if (job == null)
            {
                //create the new quartz job
                string quartzJobId = _scheduler.ScheduleDORDALIXSyncJob();

                var newJobEntry = new SystemLevelQuartzJob();
                newJobEntry.QuartzJobType = SystemLevelQuartzJobType.AutoUpdateKFSsync;
                newJobEntry.QuartzJobID = quartzJobId;
                newJobEntry.Timestamp = DateTime.UtcNow;

                _commonDataAccess.AddSystemLevelQuartzJob(newJobEntry);
            }

            return;
        }

        public void ScheduleAutoupdateJob(AutoUpgradeSetting setting)
        {
            //first check to see if the autoupdate is enabled or disabled
            if (setting.AutoUpgrade.Equals(OnOffType.Off))
            {
                var autoJob = _commonDataAccess.GetSystemLevelQuartzJob(SystemLevelQuartzJobType.AutoUpdateJob);

                if(autoJob != null)
                {
                    //cancel the quartz job
                    _scheduler.CancelAutoUpdateJob(new string[] { autoJob.QuartzJobID });

                    //remove the old autoupdate quartz job from SystemLevelQuartzJobEntry table
                    _commonDataAccess.RemoveSystemLevelQuartzJob(SystemLevelQuartzJobType.AutoUpdateJob);
                }
                

                //return to caller, caller will parse settings
                return;
            }

            //now find out if user sent a specific time, or the device registration time
            DateTime next = new DateTime();
            if (setting.TimeSettingType == UpgradeTimeSettingType.UserSetTime)
            {
                //need to parse the checktime then schedule the job properly
                string[] timeArr = setting.CheckTime.Trim(new char[] { '{', '}' }).Split(':');

                //convert incoming time into a timespan object
                var t = new TimeSpan(Convert.ToInt32(timeArr[0]), Convert.ToInt32(timeArr[1]), 0);

                //convert incoming date to local time
                var prelimDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).Add(t);
                var localDate = prelimDate.ToLocalTime();

                //convert the local time back to a timespan, add to today's date in local time
                var finalTimespan = new TimeSpan(localDate.Hour, localDate.Minute, 0);
                next = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).Add(finalTimespan);
            }
            else
            {
                //get current device registration time
                var regTime = _gatewayDataAccess.GetGatewayRegistrationTime();

                //convert registration time into a timespan
                var t = new TimeSpan(regTime.Hour, regTime.Minute, 0);

                //convert incoming date to local time
                var prelimDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).Add(t);
                next = prelimDate.ToLocalTime();
            }
            if (next <= DateTime.Now)
                next = next.AddDays(1);

            //schedule autoupdate job
            string quartzId = _scheduler.ScheduleAutoUpdateJob(next);

            //get the system level quartz job entry
            var existingAutoJob = _commonDataAccess.GetSystemLevelQuartzJob(SystemLevelQuartzJobType.AutoUpdateJob);
            if(existingAutoJob != null)
            {
                //cancel the quartz job
                _scheduler.CancelAutoUpdateJob(new string[] { existingAutoJob.QuartzJobID });

                //remove the old autoupdate quartz job from SystemLevelQuartzJobEntry table
                _commonDataAccess.RemoveSystemLevelQuartzJob(SystemLevelQuartzJobType.AutoUpdateJob);
            }

            //add the new job to the SystemLevelQuartzJobEntry table
            var newJobEntry = new SystemLevelQuartzJob();
            newJobEntry.QuartzJobType = SystemLevelQuartzJobType.AutoUpdateJob;
            newJobEntry.QuartzJobID = quartzId;
            newJobEntry.Timestamp = DateTime.UtcNow;
            _commonDataAccess.AddSystemLevelQuartzJob(newJobEntry);

            return;
        }
    }
}
