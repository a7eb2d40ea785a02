using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using OBROVIK.Service.Clustering.Services;
using OBROVIK.Utility.Clustering;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.DomainModel.AspNetCore.Mvc;
using OBROVIK.Utility.DomainModel.Clustering;
using System;
using System.Net;
using Swashbuckle.SwaggerGen.Annotations;

namespace OBROVIK.Service.Clustering.Controllers
{
    [UnhandledExceptionFilter(typeof(ClusteringController))]
    [Authorize]
    [ApplicationRoute(typeof(ClusteringServiceDescriptor))]
    public class ClusteringController : Controller
    {
        private ILogger<ClusteringController> logger;
        private IClusteringService _clusteringService;
        private IInstanceManager _instanceManager;

        public ClusteringController(ILogger<ClusteringController> log, IClusteringService service, IInstanceManager instanceManager)
        {
            logger = log;
            _clusteringService = service;
            _instanceManager = instanceManager;
        }

        /// <summary>
        /// Gets a list of instances from the database
        /// </summary>
        /// <returns>A list of instances</returns>
        [HttpGet]
        [Route("instances")]
        [Produces(typeof(InstanceListResponse))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(InstanceListResponse))]
        [Versions("v0.9")]
        public IActionResult GetInstanceList()
        {
            logger.LogDebug("ClusteringController.GetInstanceList(): Getting the instance list");
            var _instances = _clusteringService.GetInstancelist();
            _instances.CurrentInstanceId = _instanceManager.InstanceID;
            return new OkObjectResult(_instances);
        }

        /// <summary>
        /// halts OBROVIK on selected instances
        /// </summary>
        /// <param name="request">list of instances to halt</param>
        /// <returns>true if instances were reached</returns>
        [HttpPost]
        [Route("stop-instances")]
        [Produces(typeof(bool))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(bool))]
        [Versions("v0.9")]
        public IActionResult StopInstances([FromBody] HaltInstanceRequest request)
        {
            logger.LogDebug($"ClusteringController.StopInstances for instance ids {string.Join(", ", request.InstanceIds)}");
            return new OkObjectResult(_clusteringService.HaltInstance(request, false));
        }

        /// <summary>
        /// restarts OBROVIK on selected instances
        /// </summary>
        /// <param name="request">list of instances to halt</param>
        /// <returns>true if instances were reached</returns>
        [HttpPost]
        [Route("restart-instances")]
        [Produces(typeof(bool))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(bool))]
        [Versions("v0.9")]
        public IActionResult RestartInstances([FromBody] HaltInstanceRequest request)
        {
            logger.LogDebug($"ClusteringController.RestartInstances for instance ids {string.Join(", ", request.InstanceIds)}");
            return new OkObjectResult(_clusteringService.HaltInstance(request, true));
        }

        /// <summary>
        /// Downloads zipped nodemanager logs for a list of instances.
        /// </summary>
        /// <param name="request">list of instances and the number of logs to retrieve</param>
        /// <returns>a zip of logs</returns>
        [HttpPost]
        [Route("download-logs")]
        [Produces(typeof(FileStreamResult))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(FileStreamResult))]
        [Versions("v0.9")]
        public IActionResult DownloadInstanceLogs([FromBody] DownloadInstanceLogsRequest request)
        {
            logger.LogDebug($"ClusteringController.DownloadInstanceLogs for instance ids {string.Join(", ", request.Instances)}");
            var result = _clusteringService.DownloadInstanceLogs(request);
            Response.Headers["Set-Cookie"] = "filedownload=true; path=/";
            Response.Headers["Content-Disposition"] = $"attachment; filename={DateTime.UtcNow.ToString("ddMMyyy") + "logs.zip"}";
            return result;
        }

        /// <summary>
        /// Downloads zipped nodemanager logs for this  instances.
        /// </summary>
        /// <param name="lastNLogs">the number of logs to download</param>
        /// <returns>a zip of logs</returns>
        [HttpGet]
        [AllowAnonymous]
        [Route("download-logs-instance")]
        [Produces(typeof(FileStreamResult))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(FileStreamResult))]
        [Versions("v0.9")]
        public IActionResult DownloadCurrentInstanceLogs([FromQuery] int lastNLogs)
        {
            logger.LogDebug($"ClusteringController.DownloadCurrentInstance last {lastNLogs} logs");
            var result = _clusteringService.DownloadCurrentInstanceLogs(lastNLogs);
            Response.Headers["Set-Cookie"] = "filedownload=true; path=/";
            Response.Headers["Content-Disposition"] = $"attachment; filename={"TEST.zip"}";
            return result;
        }
    }
}
