/*
 * Exposes authorized device endpoints under the device-service-gw route: updating communication
 * settings, refreshing device data, filtering the devices that support device settings, and
 * parsing and importing a CSV of device passwords. Most actions check their input, hand the work
 * to the injected IDeviceService and wrap its result in an ObjectResult; a failed check returns
 * 400. The refresh action first reads the agent device list from the gateway service and syncs
 * registration status and group names before it creates the refresh task. The logger goes both to
 * the base worker controller and to this class's own field.
 */
using KDM.Service.Device.Filters.Attribute;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Authentication;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.Common.Validation;
using OBROVIK.Utility.DomainModel.AspNetCore.Mvc;
using OBROVIK.Utility.DomainModel.ImportFiles.CSV;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Device.Services.Abstract;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Worker.Device.Controllers;
using SyreVo.Worker.Device.Service.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;
using System;
using Swashbuckle.SwaggerGen.Annotations;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;

namespace SyreVo.Service.Device.Controllers
{
    [Authorize]
    [Route("device-service-gw")]
    [UnhandledExceptionFilter(typeof(DeviceController))]
    public class DeviceController : DeviceWorkerController<DeviceController>
    {
        private readonly IDeviceService _service;
        private readonly ILogger<DeviceController> _logger;

        public DeviceController(IRequestContainer requestContainer, ILogger<DeviceController> logger,
            IDeviceWorkerService workerService,
            IDeviceService service) : base(requestContainer, workerService, logger)
        {
            _service = service;
            _logger = logger;
        }

        /// <summary>
        /// Update device communication settings
        /// </summary>
        [HttpPut]
        [Route("devices/communication-settings")]
        [Produces(typeof(int))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(int))]
        [Versions("v0.8")]
        [DeviceStatus("request", false, false, false)]
        public async Task<IActionResult> UpdateCommunicationSettings(
            [FromBody] UpdateCommunnicationSettingsModel request)
        {
            // ModelState errors are checked first and then the model's own IsValid, and the first
            // failing rule's message becomes the 400 body.
            if (!ValidateCommunicationSettingsModel(request, out var message))
                return new BadRequestObjectResult(message);

            // The caller's login, read from the request's authentication, is passed along as the
            // user behind the update.
            var response = await _service.UpdateCommunicationSettings(request, HttpContext.Authentication.GetUserLogin());

            return new ObjectResult(response);
        }

        /// <summary>
        /// Refresh device data
        /// </summary>
        [HttpPost]
        [Route("devices/refresh")]
        [Produces(typeof(int))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(int))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> RefreshDeviceData([FromBody] IEnumerable<string> deviceIds)
        {
            // The gateway service is resolved from the IoC container on each call instead of being
            // injected through the constructor.
            var gwService = IoC.Instance().Get<IGatewayService>();
            List<DeviceListEntry> devices = await gwService.GetAgentDevices();

            var ids = devices.Select(d => d.DeviceId).ToList();

            // Registration status and group names are synced for every agent device the gateway
            // reports, not only for the ids in the body, and both syncs finish before the refresh
            // task is created.
            gwService.SyncDeviceRegistrationStatus(ids, out var unregisteredDeviceIds);
            gwService.SyncDeviceGroupName(devices);

            // The refresh task covers exactly the ids sent in the request body.
            var response = await _service.CreateRefreshDeviceDataTask(deviceIds, HttpContext.Authentication.GetUserLogin());

            return new ObjectResult(response);
        }

        /// <summary>
        /// Support device Settings
        /// </summary>
        [Produces(typeof(string[]))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(string[]))]
        [HttpPost]
        [Route("devices/support-device-settings")]
        public IActionResult SupportDeviceSettings([FromBody] string[] devicesId)
        {
            // A null or empty array gets a bare 400 with no message.
            if (devicesId == null || devicesId.Length == 0)
                return BadRequest();

            // Each id is checked one at a time by blocking on the async check, and the input order
            // and any duplicates are kept; for ["a","b"] with only "b" supported, the response is
            // ["b"].
            var response = devicesId.Where(id => _service.IsSupportedDeviceSettingAsync(id).GetAwaiter().GetResult()).ToList();

            return new ObjectResult(response);
        }

        [HttpPost]
        [Route("devices/parse")]
        [Produces(typeof(UploadFileResponse<DeviceAdminAuthCsvColumnType>))]
        public async Task<IActionResult> ParseDevicePasswordsCsv([Required] IFormFile file)
        {
            // A missing upload and a zero-length upload both get the same "File is empty" 400.
            if (file == null || file.Length == 0)
                return new BadRequestObjectResult("File is empty");

            var data = await _service.ParseDevicePasswordsCsv(file);

            // A null parse result is reported as a 400 with "Invalid file" instead of an empty
            // success.
            if (data == null)
                return new BadRequestObjectResult("Invalid file");

            return new ObjectResult(data);
        }

        [HttpPost]
        [Route("devices/import-passwords")]
        [Produces(typeof(DeviceAuthSettingsUpdated))]
        public async Task<IActionResult> ImportDevicePasswords([FromBody, Required] ImportRequest<int> request)
        {
            if (request == null)
                return new BadRequestObjectResult("Request is empty");

            // Any exception from the import is logged with its message only, and the caller gets a
            // 400 with a fixed text.
            try
            {
                var response = await _service.SetPasswordsFromCsv(request);

                return new ObjectResult(response);
            }
            catch (Exception e)
            {
                _logger.LogError("ImportDevicePasswords() Exception Message: " + e.Message);
                return new ObjectResult("Error when updating communication passwords") { StatusCode = 400 };
            }
        }

        /// <summary>
        /// This runs ModelState first, so binding errors are logged and reported before the
        /// settings object itself is checked; a null model fails with "Invalid settings.".
        /// </summary>
        private bool ValidateCommunicationSettingsModel(UpdateCommunnicationSettingsModel settings,
            out string errorMessage)
        {
            if (!ModelState.IsValid)
            {
                errorMessage = ModelStateValidationHelper.GenerateErrorMessage(ModelState);
                _logger.LogError(errorMessage);
                return false;
            }

            if (settings == null || !settings.IsValid())
            {
                errorMessage = "Invalid settings.";
                return false;
            }

            errorMessage = null;
            return true;
        }
    }
}
