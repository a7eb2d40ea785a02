/*
 * Exposes HTTP endpoints for listing hosts, reading and saving network credentials, and starting,
 * polling and cancelling discovery, installation and uninstallation tasks. Each action checks its
 * input (null body, model state or a negative task id), hands the work to the injected
 * ILocalAgentManagementService, and wraps the outcome in an MVC result. The three start actions
 * share one pattern: they first ask the service for an active task and answer 409 Conflict with
 * that task's details if there is one. Otherwise they pass the caller's login to the service and
 * return the new task id, or 500 when the service returns null. The status endpoints take the id
 * that a start action returned, while the logger used throughout and the worker service and audit
 * log manager belong to the base worker controller.
 */
namespace SyreVo.Service.LocalAgentManagement.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Net;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.Extensions.Logging;
    using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
    using OBROVIK.Utility.Common.Authentication;
    using OBROVIK.Utility.Common.Filters;
    using OBROVIK.Utility.Common.Security.Logger;
    using OBROVIK.Utility.DomainModel.AspNetCore.Mvc;
    using OBROVIK.Worker.Base.RequestProcessing.Abstract;
    using SyreVo.Service.LocalAgentManagement.Services.Abstract;
    using SyreVo.Utility.DomainModel.LocalAgentManagement;
    using SyreVo.Utility.DomainModel.LocalAgentManagement.Authentication;
    using SyreVo.Utility.DomainModel.LocalAgentManagement.Discovery;
    using SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList;
    using SyreVo.Utility.DomainModel.LocalAgentManagement.Installation;
    using SyreVo.Worker.LocalAgentManagement.Controllers;
    using SyreVo.Worker.LocalAgentManagement.Service.Abstract;
    using Swashbuckle.SwaggerGen.Annotations;

    /// <summary>
    /// Provides API for LocalAgentManagement service
    /// </summary>
    [Authorize]
    [ApplicationRoute(typeof(LocalAgentManagementServiceDescriptor))]
    [UnhandledExceptionFilter(typeof(LocalAgentManagementController))]
    public class LocalAgentManagementController : LocalAgentManagementWorkerController
    {
        /// <summary>
        /// LocalAgentManagement service
        /// </summary>
        private readonly ILocalAgentManagementService service;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalAgentManagementController" /> class.
        /// </summary>
        /// <param name="requestContainer">
        /// An ambient request container. In the case where a instance of the class is created by various DI container
        /// (an MVC DI container or a test DI container) the same request container instance should be passed to the constructor.
        /// </param>
        /// <param name="logger">
        /// The logging service.
        /// </param>
        /// <param name="service">
        /// Local Agent Management service.
        /// </param>
        /// <param name="workerService">
        /// Local Agent Management worker service.
        /// </param>
        /// <param name="auditLogManager">Audit log manager</param>
        public LocalAgentManagementController(
            IRequestContainer requestContainer,
            ILogger<LocalAgentManagementController> logger,
            ILocalAgentManagementService service,
            ILocalAgentManagementWorkerService workerService,
            IAuditLogManager auditLogManager)
            : base(requestContainer, workerService, logger, auditLogManager)
        {
            // Kept apart from workerService, which goes only to the base class; every action in
            // this class calls this service and not the worker service.
            this.service = service;
        }

        /// <summary>
        /// Returns the list of hosts
        /// </summary>
        /// <param name="details">Request details.</param>
        /// <returns>IActionResult</returns>
        [HttpPost("host-list")]
        [Produces(typeof(IEnumerable<HostViewModel>))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(IEnumerable<HostViewModel>))]
        [Versions("SyreVo1.0")]
        public IActionResult GetHostList([FromBody][Required]GetHostListDetails details)
        {
            // Interpolating a null details gives an empty string, so logging before the null check
            // cannot throw.
            this.logger.LogDebug($"Start GetHostList() - {details}");
            // The [Required] attribute on the body parameter does not stop the action from
            // running, so a missing body is caught here and answered with 400 and an empty body.
            if (details == null)
            {
                this.logger.LogWarning("GetHostList(): Invalid request model");
                return new BadRequestObjectResult(details);
            }

            // When binding or validation has recorded errors, the whole ModelState goes back as
            // the 400 body, so the client sees each failing field.
            if (!this.ModelState.IsValid)
            {
                this.logger.LogWarning("GetHostList(): Get host list request is not valid");
                return new BadRequestObjectResult(this.ModelState);
            }

            var result = this.service.GetHosts(details);
            // The log reads result.Hosts.Count, so the service result is expected to carry a
            // non-null Hosts collection.
            this.logger.LogDebug($"Finished GetHostList(). Count of hosts - {result.Hosts.Count}");
            return new OkObjectResult(result);
        }

        /// <summary>
        /// Performs discovery
        /// </summary>
        /// <param name="details">Discovery details</param>
        /// <returns>Action result</returns>
        [HttpPost("discover")]
        [Produces(typeof(int))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(int))]
        [SwaggerResponse(HttpStatusCode.Conflict, Type = typeof(ActiveTaskDetails))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> StartDiscovery([FromBody][Required]DiscoveryDetails details)
        {
            // Discovery details go through the SecureLogDebug extension with the "secure" format
            // specifier, where the other actions interpolate their details straight into LogDebug.
            this.logger.SecureLogDebug($"Start StartDiscovery() - {details:secure}");
            // Unlike the other body-taking actions, there is no separate null check before this,
            // so a missing body is left to model state.
            if (!this.ModelState.IsValid)
            {
                this.logger.LogWarning("StartDiscovery(): Start dicovery request is not valid");
                return new BadRequestObjectResult(this.ModelState);
            }

            // A discovery is started only if the service reports no active task of any type, so a
            // running installation also blocks a new discovery.
            var activeTask = this.service.GetActiveTask();
            if (activeTask != null)
            {
                this.logger.LogWarning($"StartDiscovery(): Active task is found: ID = {activeTask.TaskId}, type = {activeTask.TaskType}");
                // The 409 body is the active task itself, which matches the Conflict response type
                // declared for Swagger, so the client learns which task id and type is in the way.
                return new ObjectResult(activeTask)
                {
                    StatusCode = (int)HttpStatusCode.Conflict
                };
            }

            // The caller's login goes with the request, and a null id from the service means the
            // task could not be started.
            int? taskId = await this.service.StartDiscovery(details, this.GetUserLogin());
            if (taskId == null)
            {
                this.logger.LogWarning("StartDiscovery(): Start Discovery task failed");
                // The failure is sent as a plain string body with status 500, not as a task id.
                return new ObjectResult("Start Discovery task failed")
                {
                    StatusCode = (int)HttpStatusCode.InternalServerError
                };
            }

            this.logger.LogDebug($"StartDiscovery(): New taskId = {taskId}");
            return new OkObjectResult(taskId);
        }

        /// <summary>
        /// Returns Discovery status
        /// </summary>
        /// <param name="taskId">Discovery taskId</param>
        /// <returns>Discovery details</returns>
        [HttpGet("discovery-status/{taskId}")]
        [Produces(typeof(DiscoveryStatus))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(DiscoveryStatus))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> GetDiscoveryStatus([FromRoute][Required] int taskId)
        {
            // Only negative ids are rejected, so 0 is passed on to the service as a valid id. For
            // example, id -3 gives 400 with "Incorrect taskId -3".
            if (taskId < 0)
            {
                this.logger.LogWarning("GetDiscoveryStatus(): Invalid taskId");
                return new BadRequestObjectResult($"Incorrect taskId {taskId}");
            }
            
            this.logger.LogDebug($"Start GetDiscoveryStatus() - {taskId}");
            // Whatever status object the service returns is sent back with 200; no not-found case
            // is handled here.
            var result = await this.service.GetDiscoveryStatus(taskId);
            this.logger.LogDebug($"Finished GetDiscoveryStatus(). Task status - {result}");
            return new OkObjectResult(result);
        }

        /// <summary>
        /// Sets the network credentials
        /// </summary>
        /// <param name="credentials">Credentials details</param>
        /// <returns>Action result</returns>
        [HttpPost("connection-settings")]
        [SwaggerResponse(HttpStatusCode.OK)]
        [Versions("SyreVo1.0")]
        public IActionResult SetCredentials([FromBody][Required] HostCredentials credentials)
        {
            // Same null-body guard as in GetHostList, giving 400 with an empty body.
            if (credentials == null)
            {
                this.logger.LogWarning("SetCredentials(): Invalid request model");
                return new BadRequestObjectResult(credentials);
            }

            if (!this.ModelState.IsValid)
            {
                this.logger.LogWarning("SetCredentials(): Set credentials request is not valid");
                return new BadRequestObjectResult(this.ModelState);
            }

            // A password is required only when the client marks it as changed. With
            // IsPasswordChanged true and Password set to "  ", the request gets 400. With the flag
            // false, a blank password passes, so other settings can be saved without sending the
            // password again. No warning is logged for this rejection.
            if (credentials.IsPasswordChanged.Value && string.IsNullOrWhiteSpace(credentials.Password))
            {
                return new BadRequestObjectResult("Password cannot be empty");
            }
            
            // These debug lines never include the credentials object, so the password is not
            // written to the log.
            this.logger.LogDebug("Start SetCredentials()");
            this.service.SetCredentialsDetails(credentials);
            this.logger.LogDebug("Finished SetCredentials()");
            return new OkResult();
        }

        /// <summary>
        /// Returns network credentials.
        /// </summary>
        /// <returns>Network credentials</returns>
        [HttpGet("connection-settings")]
        [Produces(typeof(HostCredentials))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(HostCredentials))]
        [Versions("SyreVo1.0")]
        public IActionResult GetCredentials()
        {
            this.logger.LogDebug("Start GetCredentials()");
            // The stored credentials come straight from the service, and the null check below
            // keeps the password-clearing step from failing when none have been saved.
            var result = this.service.GetCredentials();
            if (result != null)
            {
                // The password is removed from the returned object so the GET response never
                // discloses it, while all other credential fields are returned as stored.
                result.Password = null;     //// hide password
            }

            this.logger.LogDebug("Finished GetCredentials()");
            return new OkObjectResult(result);
        }

        /// <summary>
        /// Performs installation
        /// </summary>
        /// <param name="details">Installation details</param>
        /// <returns>Action result</returns>
        [HttpPost("install")]
        [Produces(typeof(int))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(int))]
        [SwaggerResponse(HttpStatusCode.Conflict, Type = typeof(ActiveTaskDetails))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> StartInstallation([FromBody][Required]InstallationModificationDetails details)
        {
            this.logger.LogDebug($"Start StartInstallation() - {details}");

            // Same null-body and model-state checks as GetHostList, in the same order, before any
            // service call.
            if (details == null)
            {
                this.logger.LogWarning("StartInstallation(): Invalid request model");
                return new BadRequestObjectResult(details);
            }

            if (!this.ModelState.IsValid)
            {
                this.logger.LogWarning("StartInstallation(): Start installation request is not valid");
                return new BadRequestObjectResult(this.ModelState);
            }

            // Same single-active-task check as StartDiscovery: any active task, whatever its type,
            // makes this request return 409 with that task's details.
            var activeTask = this.service.GetActiveTask();
            if (activeTask != null)
            {
                this.logger.LogWarning($"StartInstallation(): Active task is found: ID = {activeTask.TaskId}, type = {activeTask.TaskType}");
                return new ObjectResult(activeTask)
                {
                    StatusCode = (int)HttpStatusCode.Conflict
                };
            }

            // The start call receives the same login that StartDiscovery passes, and a null id
            // means the installation task was not created.
            var taskId = await this.service.StartInstallation(details, this.GetUserLogin());
            if (taskId == null)
            {
                this.logger.LogWarning("StartInstallation(): Start Installation task failed");
                // A BadRequestObjectResult is used, but its StatusCode is overridden, so the
                // client gets 500 and not 400.
                return new BadRequestObjectResult("Start installation task failed")
                {
                    StatusCode = (int)HttpStatusCode.InternalServerError
                };
            }

            this.logger.LogDebug($"Finished StartInstallation(). Task id is {taskId}");
            return new OkObjectResult(taskId);
        }

        /// <summary>
        /// Returns Installation status
        /// </summary>
        /// <param name="taskId">Installation taskId</param>
        /// <returns>Installation status</returns>
        [HttpGet("installation-status/{taskId}")]
        [Produces(typeof(InstallationStatus))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(InstallationStatus))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> GetInstallationStatus([FromRoute][Required] int taskId)
        {
            // As with discovery status, only negative ids are rejected, and the message puts a
            // trailing space after the id.
            if (taskId < 0)
            {
                this.logger.LogWarning("GetInstallationStatus(): Invalid taskId");
                return new BadRequestObjectResult($"Incorrect taskId - {taskId} ");
            }

            this.logger.LogDebug($"Start GetInstallationStatus() - {taskId}");
            var result = await this.service.GetInstallationStatus(taskId);
            this.logger.LogDebug($"Finished GetInstallationStatus(). Task status - {result}");
            return new OkObjectResult(result);
        }

        /// <summary>
        /// Performs Uninstallation
        /// </summary>
        /// <param name="details">Uninstallation details</param>
        /// <returns>Action result</returns>
        [HttpPost("uninstall")]
        [Produces(typeof(int))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(int))]
        [SwaggerResponse(HttpStatusCode.Conflict, Type = typeof(ActiveTaskDetails))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> StartUninstallation([FromBody][Required]InstallationModificationDetails details)
        {
            this.logger.LogDebug($"Start StartUninstallation() - {details}");

            // Uninstallation takes the same InstallationModificationDetails model as installation
            // and goes through the same null-body and model-state checks.
            if (details == null)
            {
                this.logger.LogWarning("StartUninstallation(): Invalid request model");
                return new BadRequestObjectResult(details);
            }

            if (!this.ModelState.IsValid)
            {
                this.logger.LogWarning("StartUninstallation(): Start uninstallation request is not valid");
                return new BadRequestObjectResult(this.ModelState);
            }

            // The same active-task check guards uninstallation, so it cannot be started while a
            // discovery or installation is reported active.
            var activeTask = this.service.GetActiveTask();
            if (activeTask != null)
            {
                this.logger.LogWarning($"StartUninstallation(): Active task is found: ID = {activeTask.TaskId}, type = {activeTask.TaskType}");
                return new ObjectResult(activeTask)
                {
                    StatusCode = (int)HttpStatusCode.Conflict
                };
            }

            // As with installation, a null id from the service ends in a 500 response built from a
            // BadRequestObjectResult with its status overridden.
            var taskId = await this.service.StartUninstallation(details, this.GetUserLogin());
            if (taskId == null)
            {
                this.logger.LogWarning("StartInstallation(): Start Installation task failed");
                return new BadRequestObjectResult("Start installation task failed")
                {
                    StatusCode = (int)HttpStatusCode.InternalServerError
                };
            }

            this.logger.LogDebug($"Finished StartUninstallation(). Task id is {taskId}");
            return new OkObjectResult(taskId);
        }

        /// <summary>
        /// Returns UnInstallation status
        /// </summary>
        /// <param name="taskId">Uninstallation taskId</param>
        /// <returns>Uninstallation status</returns>
        [HttpGet("uninstallation-status/{taskId}")]
        [Produces(typeof(UninstallationStatus))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(UninstallationStatus))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> GetUninstallationStatus([FromRoute][Required] int taskId)
        {
            // Negative ids get 400, while 0 and positive ids go to the service unchanged.
            if (taskId < 0)
            {
                this.logger.LogWarning("GetuninstallationStatus(): Invalid taskId");
                return new BadRequestObjectResult($"Incorrect taskId - {taskId} ");
            }

            this.logger.LogDebug($"Start GetUninstallationStatus() - {taskId}");
            var result = await this.service.GetUninstallationStatus(taskId);
            this.logger.LogDebug($"Finished GetUninstallationStatus(). Task status - {result}");
            return new OkObjectResult(result);
        }

        /// <summary>
        /// Cancel Task by taskID
        /// </summary>
        /// <param name="taskId">Task id to cancel</param>
        /// <returns>Action result</returns>
        [HttpGet("cancel/{taskId}")]
        [SwaggerResponse(HttpStatusCode.OK)]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> CancelTask([FromRoute][Required] int taskId)
        {
            // The id is neither range-checked nor validated here, and 200 is returned as soon as
            // the service call finishes. Exceptions from the service reach the class-level
            // UnhandledExceptionFilter and are not handled here.
            await this.service.CancelTask(taskId);
            return new OkResult();
        }

        /// <summary>
        /// Returns active task details
        /// </summary>
        /// <returns>Active task details</returns>
        [HttpGet("get-active-task")]
        [Produces(typeof(ActiveTaskDetails))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(ActiveTaskDetails))]
        [Versions("SyreVo1.0")]
        public IActionResult GetActiveTask()
        {
            // This is the same call the start actions use for their conflict check, so a client
            // can find out which task would block a new start. When no task is active, the
            // service's result is returned as it is.
            return new OkObjectResult(this.service.GetActiveTask());
        }

        /// <summary>
        /// Provides user login
        /// </summary>
        /// <returns>user login</returns>
        private string GetUserLogin()
        {
            // The login is read from the authenticated HttpContext through the shared
            // authentication extension; because the class carries [Authorize], only authenticated
            // requests reach the actions that call this.
            return this.HttpContext.Authentication.GetUserLogin();
        }
    }
}
