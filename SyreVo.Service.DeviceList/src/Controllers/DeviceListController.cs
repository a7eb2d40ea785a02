using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using SyreVo.Service.DeviceList.Services.Abstract;
using SyreVo.Service.DeviceList.ViewModels;
using SyreVo.Utility.DomainModel.DeviceList;
using OBROVIK.Utility.Common.Filters;
using Swashbuckle.SwaggerGen.Annotations;

namespace SyreVo.Service.DeviceList.Controllers
{
    /// <summary>
    /// Controller for device list
    /// </summary>
    [Route("device-list")]
    public class DeviceListController: Controller
    {
        private IDeviceListService service;
        private readonly ILogger<DeviceListController> logger;

        public DeviceListController(IDeviceListService service, ILogger<DeviceListController> logger)
        {
            this.service = service;
            this.logger = logger;
        }

        /// <summary>
        /// GetDevices method
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>List of devices</returns>
        /// <response code="200">Returns the search result</response>
        /// <response code="400">If request model is null or the caller did not specify required fields, the service returns a status code 400.</response>
        [HttpPost]
        [Versions("v1.1")]
        [Route("devices")]
        [Produces(typeof(IEnumerable<DeviceListResponse>))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(IEnumerable<DeviceListResponse>))]
        public IActionResult GetDevices([FromBody][Required] GetDevicesRequest request)
        {
            this.logger.LogDebug($"Start GetDevices() - {request}");

            // Validation for request
            if (request == null || !this.ModelState.IsValid)
            {
                return new BadRequestObjectResult("Invalid request model");
            }

            var lang = GetRequestLanguage();
            var response = this.service.GetDevices(request, lang);
            this.logger.LogDebug($"Finished GetDevices(). Count of devices - {response.Devices.Count}");

            return new OkObjectResult(response);
        }

        private string GetRequestLanguage()
        {
            var language = Request.Headers["Accept-Language"].ToString();

            var langLocales = language.Split(',');
            // select the first - main locale
            var primaryLocale = langLocales.FirstOrDefault();

            return primaryLocale;
        }
    }
}
