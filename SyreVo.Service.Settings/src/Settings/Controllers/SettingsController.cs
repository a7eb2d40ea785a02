using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using SyreVo.Service.Settings.Services.Abstract;
using SyreVo.Utility.DomainModel.Settings;
using Microsoft.Extensions.Logging;
using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;
using Swashbuckle.SwaggerGen.Annotations;
using HttpStatusCode = System.Net.HttpStatusCode;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.Common.Authentication;

namespace SyreVo.Service.Settings.Controllers
{
    /// <summary>
    /// settings (user and gw) controller
    /// </summary>
    [Route("settings")]
    public class SettingsController : Controller
    {
        /// <summary>
        /// log writer object
        /// </summary>
        private ILogger<SettingsController> _logger;
        /// <summary>
        /// settings service instance
        /// </summary>
        private ISettingsService _service;

        /// <summary>
        /// SettingsController constructor
        /// </summary>
        /// <param name="service">settings service</param>
        /// <param name="logger">log writer object</param>
        public SettingsController(ISettingsService service, ILogger<SettingsController> logger)
        {
            _service = service;
            _logger = logger;
        }

        /// <summary>
        /// GET method; /settings/user
        /// return user settings for WebUI
        /// </summary>
        /// <returns>user settings for WebUI</returns>
        [HttpGet, Route("user"), Produces(typeof(UserSettingsResponse))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(UserSettingsResponse))]
        [Versions("v1.1")]
        public async Task<IActionResult> GetUserSettings()
        {
            var login = HttpContext.Authentication.GetUserLogin();

            return new ObjectResult(await _service.GetUserSettings(login));
        }

        /// <summary>
        /// POST method; /settings/user
        /// save user settings
        /// </summary>
        /// <param name="request">user settings for WebUI</param>
        /// <returns>HTTP 200</returns>
        [HttpPost, Route("user"), Produces(typeof(HttpStatusCode))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(HttpStatusCode))]
        [Versions("v1.1")]
        public async Task<IActionResult> SaveUserSettings([FromBody] UserSettingsRequest request)
        {
            if (request == null)
            {
                return new BadRequestObjectResult("Request is null");
            }

            if (request.DevicesPerPage <= 0 || request.DevicesPerPage > int.MaxValue)
            {
                return new BadRequestObjectResult($"DevicesPerPage is less or equal 0 or great than {int.MaxValue}");
            }

            var login = HttpContext.Authentication.GetUserLogin();

            await _service.SaveUserSettings(request, login);

           return new OkResult();
        }

        /// <summary>
        /// GET method; connection-mode
        /// return device connection settings
        /// </summary>
        /// <returns>DeviceConnectionModeSettings</returns>
        [HttpGet, Route("connection-mode"), Produces(typeof(DeviceConnectionModeSettings))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(DeviceConnectionModeSettings))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> GetRegistrationSetting()
        {
            return new ObjectResult(_service.GetDeviceConnectionModeSettings());
        }

        /// <summary>
        /// POST method; connection-mode
        /// set device connection settings
        /// </summary>
        /// <param name="settings">DeviceConnectionModeSettings</param>
        /// <returns>HTTP 200</returns>
        [HttpPost, Route("connection-mode"), Produces(typeof(HttpStatusCode))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(HttpStatusCode))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> SetRegistrationSetting([FromBody] DeviceConnectionModeSettings settings)
        {
            if(settings == null)
            {
                return new BadRequestObjectResult("settings is null");
            }
            _service.SetDeviceConnectionModeSettings(settings);
            return Ok();
        }
    }
}
