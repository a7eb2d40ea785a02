/*
 * Exposes HTTP endpoints under auto-update to read and change the auto-update settings and to
 * schedule the job, handing storage and scheduling to IAutoUpdateService. Check times are kept in
 * UTC: GET converts the stored HH:mm to the host's local time, and POST settings converts the
 * caller's local HH:mm to UTC. The settings POST runs three steps in a fixed order (post to
 * DORDALIX, save to the database, reschedule) and stops at the first failure, returning a
 * label-style error string.
 */
using Microsoft.AspNetCore.Mvc;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Recovery.AutoUpdateService.Services.Abstr;
using OBROVIK.Utility.Common.Filters;
using System.Net;
using Swashbuckle.SwaggerGen.Annotations;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using System;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using OBROVIK.Utility.DomainModel.AspNetCore.Mvc;

namespace SyreVo.Recovery.AutoUpdateService.Controllers
{
    [Route("auto-update")]
    [UnhandledExceptionFilter(typeof(AutoUpdateController))]
    public class AutoUpdateController : Controller
    {
        private ILogger<AutoUpdateController> logger;
        private IAutoUpdateService _service;

        public AutoUpdateController(ILogger<AutoUpdateController> log, IAutoUpdateService service)
        {
            this.logger = log;
            this._service = service;
        }

        [HttpGet]
        [Route("settings")]
        [Produces(typeof(AutoUpgradeSetting))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(AutoUpgradeSetting))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> GetAutoUpdateSettings()
        {
            // When nothing is stored, GetAutoupdateInfo returns a default setting (On,
            // DeviceRegTime, "00:00"), so ret is not null on that path.
            var ret = _service.GetAutoupdateInfo();

            //need to calculate the requested time in local time
            //have to convert because devs store time values in UTC
            var baseTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            string timeStr = ret.CheckTime;

            // For device-registration timing the returned CheckTime is set to "00:00" whatever is
            // stored, because the job then runs at the registration time instead.
            if((timeStr == null) || (ret.TimeSettingType == UpgradeTimeSettingType.DeviceRegTime))
            {
                logger.LogDebug($"GetAutoUpdateSettings(): autoupdate setting was not null but checktime was null");
                ret.CheckTime = "00:00";
            }
            else
            {
                timeStr = timeStr.Replace("{", string.Empty);
                timeStr = timeStr.Replace("}", string.Empty);
                string[] time = timeStr.Split(':');
                var t = new TimeSpan(Convert.ToInt32(time[0]), Convert.ToInt32(time[1]), 0);
                var prelimTime = baseTime.Add(t);
                // baseTime has Unspecified kind, which ToLocalTime treats as UTC: a stored "08:30"
                // on a UTC+2 host gives 10:30, so the response shows "10:30".
                var finalTime = prelimTime.ToLocalTime();
                ret.CheckTime = finalTime.Hour.ToString("00") + ":" + finalTime.Minute.ToString("00");
            }

            return new OkObjectResult(ret);
  
        }

        [HttpPost]
        [Route("settings")]
        [Produces(typeof(string))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(string))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> PostAutoUpdateSettings([FromBody] AutoUpdateSettingRequest request)
        {

            //check input
            if (request == null)
            {
                logger.LogDebug($"PostAutoUpdateSettings(): request model is empty");
                return new BadRequestObjectResult("request model is empty" );
            }

            //create dummy date object + add incoming timespan
            var baseTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            var incoming = request.CheckTime;
            // A missing time is filled in only for device-registration timing; a null time with
            // user-set timing is rejected by the format check below.
            if ((incoming == null) && (request.TimeSettingType == UpgradeTimeSettingType.DeviceRegTime))
            {
                incoming = "00:00";
            }

            //create return setting model
            var setting = new AutoUpgradeSetting();
            setting.AutoUpgrade = request.AutoUpgrade;

            //refuse a time that is not HH:mm
            if (incoming == null || !DateTime.TryParseExact(incoming.Trim('{', '}'), "H:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _))
            {
                // The "H:mm" format accepts "9:05" or "09:05" once the braces are trimmed, and it
                // rejects "9:5", "24:00" or a time with seconds, so the split below gets exactly
                // two numeric parts.
                logger.LogDebug($"PostAutoUpdateSettings(): check time is not HH:mm");
                return new BadRequestObjectResult("check time must be HH:mm");
            }

            incoming = incoming.Replace("{", string.Empty);
            incoming = incoming.Replace("}", string.Empty);
            setting.CheckTime = incoming;
            string[] in_time = incoming.Split(':');
            var t = new TimeSpan(Convert.ToInt32(in_time[0]), Convert.ToInt32(in_time[1]), 0);
            // Unspecified kind is treated as local here, so "10:30" sent to a UTC+2 host becomes
            // "08:30"; near midnight the hour wraps, and "01:00" becomes "23:00".
            var newTime = baseTime.Add(t).ToUniversalTime();
            setting.CheckTime = newTime.Hour.ToString("00") + ":" + newTime.Minute.ToString("00");
            setting.TimeSettingType = request.TimeSettingType;

            //next, try to post to dordalix
            try
            { 
                // DORDALIX is updated before the database, so a failed post leaves the stored
                // setting and the job unchanged; an exception thrown by the post reaches the same
                // catch and gets the same label.
                if(!await _service.PostAutoupdateInfo(setting))
                {
                    logger.LogDebug($"PostAutoUpdateSettings(): unable to successfully post to DORDALIX");
                    throw new Exception("PostAutoUpdateSettings(): unable to successfully post to DORDALIX");
                }
            }
            catch(Exception e)
            {
                return new BadRequestObjectResult("LBL_AUTOUPGRADE_ERROR_DORDALIX_FAILURE");
            }

            //next try to save the autoupdate info
            if (!_service.SetAutoupdateInfo(setting))
            {
                // At this point DORDALIX already holds the new setting, while the stored copy and
                // the job still hold the old one.
                logger.LogDebug($"PostAutoUpdateSettings(): unable to save settings to database");
                return new BadRequestObjectResult("LBL_AUTOUPGRADE_ERROR_DB_FAILURE");
            }

            //finally schedule the autoupdate job
            _service.ScheduleAutoupdateJob(setting);

            return new OkObjectResult("Ok");
   
        }

        /// <summary>
        /// Schedules straight from the given setting, with no time conversion, saving or posting,
        /// so ScheduleAutoupdateJob uses its CheckTime as it arrives; an Off setting cancels the
        /// stored job.
        /// </summary>
        [HttpPost]
        [Route("schedule")]
        [Produces(typeof(bool))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(bool))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> ScheduleAutoUpdateSettings([FromBody] AutoUpgradeSetting request)
        {

            //check input
            if (request == null)
            {
                logger.LogDebug($"ScheduleAutoUpdateSettings(): request model is empty");
                return new BadRequestObjectResult("request model is empty");
            }

            //schedule autoupdate job
            _service.ScheduleAutoupdateJob(request);

            return new OkObjectResult(true);

        }                
    }
}
