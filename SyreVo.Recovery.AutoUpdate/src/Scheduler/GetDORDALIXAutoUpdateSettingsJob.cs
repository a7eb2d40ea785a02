/*
 * Fetches auto-upgrade settings from the remote gateway service, stores them as a gateway
 * property, and then arranges the next update run to match them. Execute resolves its services
 * from the container, retries the fetch and persists the settings as JSON. It calls
 * ScheduleAutoupdateJob only when that write succeeds. That method cancels the recorded update job
 * when upgrades are off. Otherwise it schedules a new run, cancels the previously recorded job and
 * records the new identifier.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Common.Model;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Recovery.AutoUpdate.Scheduler.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using Newtonsoft.Json;
using Quartz;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVo.Recovery.AutoUpdate.Scheduler
{
    public class GetDORDALIXAutoUpdateSettingsJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.System;
        public async Task Execute(IJobExecutionContext context)
        {
            ILogger<GetDORDALIXAutoUpdateSettingsJob> _logger = IoC.Instance().Get<ILogger<GetDORDALIXAutoUpdateSettingsJob>>();
            IGatewayService _gatewayService = IoC.Instance().Get<IGatewayService>();
            IGatewayDataAccess _gatewayDataAccess = IoC.Instance().Get<IGatewayDataAccess>();
            _logger.LogDebug("GetDORDALIXAutoUpdateSettingsJob:Job triggered at (local time):"+DateTime.Now.ToString("MM/dd/yy H:mm:ss"));
            _logger.LogDebug("GetDORDALIXAutoUpdateSettingsJob:Job triggered at (UTC time):" + DateTime.UtcNow.ToString("MM/dd/yy H:mm:ss"));
            // Allows up to three fetch attempts. The 60-second pause runs only before the second
            // and third attempts, because retryCount is still 3 on the first pass. Only a null
            // response is retried, and three failures block this thread for about two minutes.
            int retryCount = 3;
            GetAgentResponse agentResponse = null;
            while (agentResponse == null && retryCount > 0)
            {
                if (retryCount != 3)
                {
                    _logger.LogDebug("GetDORDALIXAutoUpdateSettingsJob:received null agent data response from DORDALIX, retrying");
                    Thread.Sleep(TimeSpan.FromSeconds(60));
                }
                _logger.LogDebug("GetDORDALIXAutoUpdateSettings:Calling GetAgentDataFromDORDALIX()");
                agentResponse = await _gatewayService.GetAgentDataFromDORDALIX(null);
                retryCount--;
            }
            if (agentResponse == null)
            {
                _logger.LogDebug("GetDORDALIXAutoUpdateSettingsJob:did not receive any agent data response and timed out");
                return;
            }
            else
            {

                AutoUpgradeSetting setting = new AutoUpgradeSetting()
                {
                    AutoUpgrade = agentResponse.AgentDetails.AgentConfiguration.AgentSetting.autoUpgradeSetting.AutoUpgrade,
                    CheckTime = agentResponse.AgentDetails.AgentConfiguration.AgentSetting.autoUpgradeSetting.CheckTime,
                    TimeSettingType = agentResponse.AgentDetails.AgentConfiguration.AgentSetting.autoUpgradeSetting.TimeSettingType
                };
                if (setting.CheckTime == null)
                    setting.CheckTime = "00:00"; //hardcoded default value
                string getPropertyKey = "AutoUpgradeSetting";
                string getPropertyValue = _gatewayDataAccess.GetGatewayPropertiesJson(getPropertyKey);
                string postPropertyKey = "AutoUpgradeSetting";
                string postPropertyValue = JsonConvert.SerializeObject(setting);
                bool result = false;
                // A null or empty stored value is treated as a missing property and created;
                // otherwise the existing property is overwritten with the fresh JSON. Scheduling
                // happens only when that write reports true.
                if((getPropertyValue == null) || (getPropertyValue == ""))
                {
                    result = _gatewayDataAccess.CreateAgentProperties(postPropertyKey, postPropertyValue);
                }
                else
                {
                    result = _gatewayDataAccess.UpdateGatewayProperties(postPropertyKey, postPropertyValue);
                }
                if (result)
                {
                    ScheduleAutoupdateJob(setting);
                }
            }
        }

        /// <summary>
        /// Brings the scheduled update run in line with the setting. Turning upgrades off cancels
        /// the recorded job and removes its record without scheduling anything new.
        /// </summary>
        private void ScheduleAutoupdateJob(AutoUpgradeSetting setting)
        {
            ICommonDataAccess _commonDataAccess = IoC.Instance().Get<ICommonDataAccess>();
            IAutoUpdateScheduler _autoUpdateScheduler = IoC.Instance().Get<IAutoUpdateScheduler>();
            IGatewayDataAccess _gatewayDataAccess = IoC.Instance().Get<IGatewayDataAccess>();
            if (setting.AutoUpgrade.Equals(OnOffType.Off))
            {
                var _dbAutoUpdateJobId = _commonDataAccess.GetSystemLevelQuartzJob(SystemLevelQuartzJobType.AutoUpdatePackageCheckForUpgradeJob);
                if (_dbAutoUpdateJobId != null)
                {
                    _autoUpdateScheduler.CancelAutoUpdateJob(new[] { _dbAutoUpdateJobId.QuartzJobID });
                    _commonDataAccess.RemoveSystemLevelQuartzJob(SystemLevelQuartzJobType.AutoUpdatePackageCheckForUpgradeJob);
                }
                return;
            }
            DateTime? nextRunScheduleDateUtcNow = new DateTime();
            // For a fixed check time, the hour and minute are placed on today's date and passed
            // through ToLocalTime, which treats this unspecified-kind value as UTC. Example:
            // CheckTime "{02:30}" on a UTC+2 host trims to 02:30 and becomes 04:30 local. Only the
            // resulting hour and minute are kept, again on today's date.
            if (setting.TimeSettingType == UpgradeTimeSettingType.CheckTime)
            {
                // Braces are trimmed and the text is split on the colon; a value without a colon
                // or with non-numeric parts throws here.
                string[] hourMinute = setting.CheckTime.Trim('{', '}').Split(':');
                TimeSpan inputTime = new TimeSpan(Convert.ToInt32(hourMinute[0]), Convert.ToInt32(hourMinute[1]), 0);
                nextRunScheduleDateUtcNow = (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day)).Add(inputTime);
                DateTime nextRunScheduleDateLocalTime = nextRunScheduleDateUtcNow.Value.ToLocalTime();
                TimeSpan localTimeSpan = new TimeSpan(nextRunScheduleDateLocalTime.Hour, nextRunScheduleDateLocalTime.Minute, 0);
                nextRunScheduleDateUtcNow = (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day)).Add(localTimeSpan);
            }
            else
            {
                // Otherwise the run follows the gateway's registration hour and minute, also
                // converted as UTC to local time. This branch keeps the converted date, so a 22:15
                // registration on a UTC+2 host gives 00:15 on the following day.
                DateTime dateTimeValueFromConfig = _gatewayDataAccess.GetGatewayRegistrationTime();
                TimeSpan timeSpanValueFromConfig = new TimeSpan(dateTimeValueFromConfig.Hour, dateTimeValueFromConfig.Minute, 0);
                nextRunScheduleDateUtcNow = (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day)).Add(timeSpanValueFromConfig);
                nextRunScheduleDateUtcNow = nextRunScheduleDateUtcNow.Value.ToLocalTime();
            }
            // A time that has already passed today moves one day ahead; for example, 04:30
            // computed at 09:00 becomes 04:30 tomorrow.
            if (nextRunScheduleDateUtcNow.Value <= DateTime.Now)
                nextRunScheduleDateUtcNow = nextRunScheduleDateUtcNow.Value.AddDays(1);

            // The new job is scheduled before the old record is read and cancelled, and the record
            // is then replaced, so the stored identifier refers to the latest run.
            var _scheduleJobId = _autoUpdateScheduler.ScheduleAutoUpdateJob(nextRunScheduleDateUtcNow.Value);
            var _dbAutoUpdateJobIdForUpgrade = _commonDataAccess.GetSystemLevelQuartzJob(SystemLevelQuartzJobType.AutoUpdatePackageCheckForUpgradeJob);
            if (_dbAutoUpdateJobIdForUpgrade != null)
            {
                _autoUpdateScheduler.CancelAutoUpdateJob(new[] { _dbAutoUpdateJobIdForUpgrade.QuartzJobID });
                _commonDataAccess.RemoveSystemLevelQuartzJob(SystemLevelQuartzJobType.AutoUpdatePackageCheckForUpgradeJob);
            }

            SystemLevelQuartzJob _jobData = new SystemLevelQuartzJob
            {
                QuartzJobType = SystemLevelQuartzJobType.AutoUpdatePackageCheckForUpgradeJob,
                QuartzJobID = _scheduleJobId,
                Timestamp = DateTime.UtcNow
            };
            _commonDataAccess.AddSystemLevelQuartzJob(_jobData);
        }
    }
}
