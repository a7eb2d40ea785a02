/*
 * Exposes HTTP endpoints under the gw-discovery-service route for defining, scheduling, running,
 * editing, deleting and inspecting device discovery tasks, and handles task-finished application
 * events. Most actions check their input first, often through IsDiscoveryDetailsObjectValid. They
 * then fill in unchanged passwords from default settings or the stored job, can sync with DORDALIX
 * through UpdateDiscoveryData or GetDordalixDiscoveryData, and hand the work to IDiscoveryManager.
 * Schedule, edit and delete outcomes are written as audit events. An active-task id of -1 means no
 * discovery is running, and several actions use it to decide whether to answer 409. When a
 * discovery persist task finishes, HandleNotifyEventRequest audits the discovered devices, updates
 * refresh times and polling, and reports the devices to the rule manager for registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.AuditLogCore;
using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
using OBROVIK.Utility.AuditLogCore.Model;
using OBROVIK.Utility.Common.Authentication;
using OBROVIK.Utility.Common.Common;
using OBROVIK.Utility.Common.DocumentationExamples.Discovery;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.Communication.Routes;
using OBROVIK.Utility.DomainModel.AspNetCore.Mvc;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.DomainModel.Discovery;
using OBROVIK.Utility.DomainModel.Discovery.Enums;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Event.EventArgsModel;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.EventBase.Controllers;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.FeatureSupport;
using SyreVo.Manager.Discovery.Services;
using SyreVo.Utility.DomainModel.Discovery;
using SyreVo.Utility.DomainModel.Settings;
using Newtonsoft.Json;
using Swashbuckle.SwaggerGen.Annotations;

namespace SyreVo.Manager.Discovery.Controllers
{
    /// <summary>
    ///     Discovery additional methods
    /// </summary>
    [Authorize]
    [UnhandledExceptionFilter(typeof(DiscoveryManagerController))]
    [Microsoft.AspNetCore.Mvc.Route("gw-discovery-service")]
    public class DiscoveryManagerController : EventDependendController<DiscoveryManagerController>
    {
        /// <summary>
        /// Carries out the discovery storage, scheduling and task operations that the actions
        /// delegate to after validating and adapting requests.
        /// </summary>
        private readonly IDiscoveryManager _discoveryManager;
        /// <summary>
        /// Writes audit events, either one at a time through WriteEvent or several at once in a
        /// session created for one user.
        /// </summary>
        private readonly IAuditLogManager _auditLogManager;
        /// <summary>
        /// Resolves the task manager endpoint used for the task detail and cancel requests sent
        /// through PostHelper.
        /// </summary>
        private readonly IRegistryClient _serviceRegistry;
        /// <summary>
        /// Supplies DiscoverySettings, including the MaxTargets and MaxRanges limits that the
        /// validator applies to wizard discoveries.
        /// </summary>
        private readonly IOptions<GatewaySettings> _gatewaySettings;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DiscoveryManagerController" /> class.
        /// </summary>
        /// <param name="discoveryMngr">The discovery manager.</param>
        /// <param name="svcRegistry">The service registry.</param>
        /// <param name="log">The logger object</param>
        /// <param name="gatewaySettings">Gateway settings</param>
        /// <param name="auditLogSessionManager">AuditLog session manager.</param>
        public DiscoveryManagerController(IDiscoveryManager discoveryMngr, IAuditLogManager auditLogSessionManager, IRegistryClient svcRegistry, IOptions<GatewaySettings> gatewaySettings, ILogger<DiscoveryManagerController> log)
            : base(log)
        {
            _discoveryManager = discoveryMngr;
            _serviceRegistry = svcRegistry;
            _gatewaySettings = gatewaySettings;
            _auditLogManager = auditLogSessionManager;
        }

        /// <summary>
        ///     Gets a value indicating whether is secure mode.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is secure mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsSecureMode => IoC.Instance().Get<IOptions<AppSettings>>().Value.IsSecureMode;

        /// <summary>
        ///     Gets the discovery settings.
        /// </summary>
        public DiscoverySettings DiscoverySettings => _gatewaySettings.Value.Discovery;

        /// <summary>
        ///     Returns Discovery capabilities
        /// </summary>
        /// <returns>Discovery capabilities</returns>
        [HttpGet]
        [Microsoft.AspNetCore.Mvc.Route("capabilities")]
        [Microsoft.AspNetCore.Mvc.Produces(typeof(DiscoverySettings))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(DiscoverySettings))]
        public IActionResult GetDiscoveryCapabilities()
        {
            // Returns the configured discovery section of the gateway settings unchanged,
            // including the limits enforced during validation.
            return Ok(DiscoverySettings);
        }

        /// <summary>
        ///     Gets discovery task status
        /// </summary>
        /// <param name="taskId">The task identifier.</param>
        /// <returns></returns>
        [HttpGet]
        [Microsoft.AspNetCore.Mvc.Route("status/{taskId}")]
        [Microsoft.AspNetCore.Mvc.Produces(typeof(DiscoveryTaskStatus))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(DiscoveryTaskStatus))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> GetDiscoveryTaskStatus(int taskId)
        {
            // Negative ids are rejected with 400 before the manager is queried.
            if (taskId < 0)
            {
                _logger.LogWarning("GetDiscoveryTaskStatus(): Invalid taskId");
                return new BadRequestObjectResult("Task Id should be greater than 0");
            }
            // The status object from the manager is wrapped in an OkObjectResult.
            return new OkObjectResult(await _discoveryManager.GetDiscoveryTaskStatus(taskId));
        }

        /// <summary>
        /// Validates a discovery definition and stores it, refusing with 403 once ten or more tasks
        /// are scheduled. With updateToDordalix set, the definition is synced. If the sync is
        /// accepted, the task runs at once and the answer is 200 with the task id, or 409 with the
        /// id of the active task. If the sync fails, a discovery is still initiated but 405 is
        /// returned with its result. Without the flag, the task is only stored and the 200 response
        /// carries -1.
        /// </summary>
        [HttpPost]
        [Microsoft.AspNetCore.Mvc.Route("add-settings")]
        [Microsoft.AspNetCore.Mvc.Produces(typeof(HttpStatusCode))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(int))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> AddDiscoveryTask([FromBody] DiscoveryDetails discoveryDetails,[FromQuery] bool updateToDordalix)
        {
            IActionResult objResult;
            // On invalid input the validator supplies the 400 result, which is returned unchanged.
            if (!IsDiscoveryDetailsObjectValid(discoveryDetails, out objResult))
            {
                return objResult;
            }
            // HttpContext may be null, which leaves user null; the login is passed as the acting
            // user to audit entries and manager calls.
            string user = HttpContext?.Authentication.GetUserLogin();

            // Requests made under the internal_call login are audited and scheduled as admin.
            if (user == "internal_call")
            {
                user = "admin";
            }

            // The task limit is checked before any password is filled in or any data is synced, so
            // a refused request only writes a failure audit entry.
            var tasksCount = await _discoveryManager.GetScheduledDiscoveryTasksCount();

            // The cap is ten: with ten tasks already scheduled, an eleventh request gets 403 and a
            // failure entry carrying the task's label.
            if (tasksCount >= 10)
            {
                _auditLogManager.WriteEvent(user, AuditEventType.TaskRuleTaskSchedule, AuditOutcome.Failure, discoveryDetails.Label);
                return new StatusCodeResult(403);
            }

            int scheduledResult;
            // IsNewPasswordSet flags which secrets the client changed. When the flags object is
            // missing or IsNewCCRXPasswordSet is false, the submitted value is replaced by the one
            // from the first default settings entry, or by null when there is no entry.
            if (discoveryDetails.DeviceConnectionParams.IsNewPasswordSet == null ||
                !discoveryDetails.DeviceConnectionParams.IsNewPasswordSet.IsNewCCRXPasswordSet)
            {
                // GetDefaultDiscoverySettings(true) is called again for each of the three secrets,
                // and only its first entry is read.
                List<DiscoveryDetails> discoveryDetailsList = _discoveryManager.GetDefaultDiscoverySettings(true);
                discoveryDetails.DeviceConnectionParams.CommandCenterPassword = discoveryDetailsList.FirstOrDefault()?.DeviceConnectionParams.CommandCenterPassword;
            }

            // Same rule for the SNMPv3 password, keyed on IsNewSnmpv3PasswordSet.
            if (discoveryDetails.DeviceConnectionParams.IsNewPasswordSet == null ||
                !discoveryDetails.DeviceConnectionParams.IsNewPasswordSet.IsNewSnmpv3PasswordSet)
            {
                List<DiscoveryDetails> discoveryDetailsList = _discoveryManager.GetDefaultDiscoverySettings(true);
                discoveryDetails.DeviceConnectionParams.SnmpV3Password = discoveryDetailsList.FirstOrDefault()?.DeviceConnectionParams.SnmpV3Password;
            }

            // Same rule for the login password. Example: a flags object with only
            // IsNewLoginPasswordSet true keeps the client's login password and takes the other two
            // secrets from the defaults.
            if (discoveryDetails.DeviceConnectionParams.IsNewPasswordSet == null ||
                !discoveryDetails.DeviceConnectionParams.IsNewPasswordSet.IsNewLoginPasswordSet)
            {
                List<DiscoveryDetails> discoveryDetailsList = _discoveryManager.GetDefaultDiscoverySettings(true);
                discoveryDetails.DeviceConnectionParams.LoginPassword = discoveryDetailsList.FirstOrDefault()?.DeviceConnectionParams.LoginPassword;
            }

            // -1 is what the store-only path at the end of the method returns.
            scheduledResult = -1;

            // The flag chooses between syncing and running now, and storing the definition only.
            if (updateToDordalix)
            {
                // Starts as success so that in secure mode, where no sync happens, the task goes
                // straight to the run path.
                bool validationResult = true;
                // If we are in secure mode, we do not update the data to the DORDALIX because the data should be already written
                // to the DORDALIX for there to be discovery tasks.
                if (!IsSecureMode)
                {
                    // UpdateDiscoveryData receives the definition to write and no job names to
                    // remove; its boolean decides between the run path and the 405 path.
                    validationResult = await _discoveryManager.UpdateDiscoveryData(discoveryDetails, null);
                    _logger.LogDebug($"AddDiscoveryTask data updated to DORDALIX {validationResult}");
                }

                if (validationResult)
                {
                    // Stores the definition and starts it as a wizard discovery; a result of -1 is
                    // handled below as another discovery being active.
                    scheduledResult = await _discoveryManager.AddAndRunDiscoveryTask(new List<DiscoveryDetails>() { discoveryDetails }, user, DiscoveryType.DiscoveryWizard);

                    // The schedule is audited as successful as soon as this call returns,
                    // whichever status code follows.
                    _auditLogManager.WriteEvent(user, AuditEventType.TaskRuleTaskSchedule, AuditOutcome.Success, discoveryDetails.Label);

                    if (scheduledResult != -1)
                    {
                        return new OkObjectResult(scheduledResult);
                    }

                    // When nothing was started, the id of the discovery already running is sent
                    // back with 409.
                    scheduledResult = _discoveryManager.GetActiveDiscoveryTaskId();
                    return new ObjectResult(scheduledResult) { StatusCode = StatusCodes.Status409Conflict };
                }

                // On a failed sync the discovery is still started through InitiateDiscovery; its
                // returned value goes back under status 405 together with a failure audit entry.
                scheduledResult = await _discoveryManager.InitiateDiscovery(new List<DiscoveryDetails>() { discoveryDetails }, user, DiscoveryType.DiscoveryWizard);

                ObjectResult objectResult = new ObjectResult(scheduledResult);
                objectResult.StatusCode = StatusCodes.Status405MethodNotAllowed;

                _auditLogManager.WriteEvent(user, AuditEventType.TaskRuleTaskSchedule, AuditOutcome.Failure, discoveryDetails.Label);

                return objectResult;

            }
            // Without updateToDordalix the definition is only stored, and the response carries -1
            // rather than a task id.
            _discoveryManager.AddDiscoveryTask(discoveryDetails, user);

            _auditLogManager.WriteEvent(user, AuditEventType.TaskRuleTaskSchedule, AuditOutcome.Success, discoveryDetails.Label);

            return new OkObjectResult(scheduledResult);
        }

        /// <summary>
        /// Runs scheduled discovery tasks.
        /// </summary>
        /// <param name="jobName"> List of jobs to run</param>
        /// <returns></returns>
        [HttpPost]
        [Microsoft.AspNetCore.Mvc.Route("run")]
        [Microsoft.AspNetCore.Mvc.Produces(typeof(HttpStatusCode))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(int))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> RunDiscoveryTask([FromBody] List<string> jobName)
        {
            // Rejects a null or empty list, and any list that contains a null or empty name, so a
            // single blank entry fails the whole request.
            if (jobName == null || !jobName.Any() || jobName.Any(string.IsNullOrEmpty))
            {
                _logger.LogWarning("RunDiscoveryTask(): Invalid job name");
                return new BadRequestObjectResult("Job Name can't be empty");
            }

            // When a discovery is already active, its id comes back with 409 and none of the jobs
            // is started.
            int taskId = _discoveryManager.GetActiveDiscoveryTaskId();

            if (taskId != -1)
            {
                _logger.LogWarning($"RunDiscoveryTask(): Active discovery task is found with ID = {taskId}");
                return new ObjectResult(taskId) { StatusCode = 409 };
            }

            // The manager's result for the started jobs is returned with 200; the user passed in
            // is null when HttpContext is absent.
            return new OkObjectResult(await _discoveryManager.RunDiscoveryTask(jobName, HttpContext?.Authentication.GetUserLogin()));
        }
        
        /// <summary>
        /// Deletes scheduled discovery tasks.
        /// </summary>        
        /// <param name="jobNames"></param> 
        /// <param name="updateToDordalix"></param>
        /// <returns> HTTP result </returns>       
        [HttpDelete]
        [Microsoft.AspNetCore.Mvc.Route("delete")]
        [Microsoft.AspNetCore.Mvc.Produces(typeof(DiscoveryDetails))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(DiscoveryDetails))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> DeleteDiscoveryTask([FromQuery] string[] jobNames, [FromQuery] bool updateToDordalix)
        {
            // Only null is rejected; an empty array produces no audit entries because both audit
            // loops run over the requested names.
            if (jobNames == null)
            {
                _logger.LogWarning("DeleteDiscoveryTask(): Invalid definitions");
                return new BadRequestObjectResult("Invalid definitions");
            }

            // The scheduled task list is read before deletion so that audit entries can show each
            // job's label; a name with no matching task is audited by the name itself.
            var tasks = await _discoveryManager.GetDiscoveryScheduledTasks();

            string user = HttpContext?.Authentication.GetUserLogin();

            if (updateToDordalix)
            {
                // For a sync, the names go to UpdateDiscoveryData as jobs to remove, with no
                // definition to write; local jobs are deleted only if that call succeeds.
                bool validationResult = await _discoveryManager.UpdateDiscoveryData(null, jobNames.ToList());
                _logger.LogDebug($"DeleteDiscoveryTask data updated to DORDALIX {validationResult}");
                if (validationResult)
                {
                    _discoveryManager.DeleteDiscoveryJobs(jobNames);
                }
                else
                {
                    // On a failed sync nothing is deleted locally; one failure entry per requested
                    // name is written in a single session, and 405 is returned.
                    using (AuditLogSession session = _auditLogManager.CreateAuditLogSession(user))
                    {
                        foreach (string name in jobNames)
                        {
                            session.Write(AuditEventType.TaskRuleTaskDelete, AuditOutcome.Failure, tasks.FirstOrDefault(x => x.JobName == name)?.Label ?? name);
                        }
                    }
                    return new StatusCodeResult(StatusCodes.Status405MethodNotAllowed);
                }
            }
            else
            {
                _discoveryManager.DeleteDiscoveryJobs(jobNames);
            }

            // A success entry is written for every requested name, whether or not a job with that
            // name existed.
            using (AuditLogSession session = _auditLogManager.CreateAuditLogSession(user))
            {
                foreach (string name in jobNames)
                {
                    session.Write(AuditEventType.TaskRuleTaskDelete, AuditOutcome.Success, tasks.FirstOrDefault(x => x.JobName == name)?.Label ?? name);
                }
            }

            return new OkResult();
        }

        /// <summary>
        /// Updates scheduled discovery tasks.
        /// </summary>      
        /// <returns> HTTP result </returns>       
        [HttpPut]
        [Microsoft.AspNetCore.Mvc.Route("edit/{jobName}")]
        [Microsoft.AspNetCore.Mvc.Produces(typeof(int))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(int))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> UpdateDiscoveryTask(string jobName,[FromBody] DiscoveryDetails discoveryDetails, [FromQuery] bool updateToDordalix)
        {
            IActionResult objResult;

            // The stored job is loaded first; its AddedTime and its unchanged passwords are copied
            // into the new definition later, and a null result leads to 404.
            var existingDiscoveryDetails = await _discoveryManager.GetDiscoveryJob(jobName);

            if (!IsDiscoveryDetailsObjectValid(discoveryDetails, out objResult))
            {
                return objResult;
            }

            // Checked after body validation, so an invalid body wins over an empty name.
            if (string.IsNullOrEmpty(jobName))
            {
                _logger.LogWarning("GetDiscoveryTask(): Invalid job name");
                return new BadRequestObjectResult("Job Name can't be empty");
            }

            if (existingDiscoveryDetails == null)
            {
                _logger.LogWarning("UpdateDiscoveryTask(): Job not found");
                return new NotFoundObjectResult("Job not found");
            }

            // The route name replaces any DiscoveryId in the body, and AddedTime is kept from the
            // stored job, so the edited definition is added back under the same name and creation
            // time.
            discoveryDetails.DiscoveryId = jobName;
            discoveryDetails.AddedTime = existingDiscoveryDetails.AddedTime;
           
            // if settings in edit mode not changed, we don't need update 
            if (discoveryDetails.DeviceConnectionParams.IsNewPasswordSet == null ||
                !discoveryDetails.DeviceConnectionParams.IsNewPasswordSet.IsNewCCRXPasswordSet)
            {
                // Unchanged secrets are copied from the existing job rather than from the default
                // settings that AddDiscoveryTask uses.
                discoveryDetails.DeviceConnectionParams.CommandCenterPassword = existingDiscoveryDetails.DeviceConnectionParams.CommandCenterPassword;
            }

            if (discoveryDetails.DeviceConnectionParams.IsNewPasswordSet == null ||
                !discoveryDetails.DeviceConnectionParams.IsNewPasswordSet.IsNewSnmpv3PasswordSet)
            {
                // Same rule for the SNMPv3 password.
                discoveryDetails.DeviceConnectionParams.SnmpV3Password = existingDiscoveryDetails.DeviceConnectionParams.SnmpV3Password;
            }

            if (discoveryDetails.DeviceConnectionParams.IsNewPasswordSet == null ||
                !discoveryDetails.DeviceConnectionParams.IsNewPasswordSet.IsNewLoginPasswordSet)
            {
                // Same rule for the login password.
                discoveryDetails.DeviceConnectionParams.LoginPassword = existingDiscoveryDetails.DeviceConnectionParams.LoginPassword;
            }


            // Unlike the add and discover actions, the login is used here as returned.
            string user = HttpContext?.Authentication.GetUserLogin();

            if (updateToDordalix)
            {
                // The sync receives the new definition together with the name of the job it
                // replaces.
                bool validationResult = await _discoveryManager.UpdateDiscoveryData(discoveryDetails, new List<string>() { jobName });
                _logger.LogDebug($"UpdateDiscoveryTask data updated to DORDALIX {validationResult}");
                if (validationResult)
                {
                    //delete previous job, add new definition
                    _discoveryManager.DeleteDiscoveryJobs(new List<string>() { jobName });
                    // The replacement is stored with a third argument of false, while the unsynced
                    // path below uses the two-argument call.
                    _discoveryManager.AddDiscoveryTask(discoveryDetails, user, false);
                }
                else {
                    // A failed sync leaves the stored job unchanged and returns 405 with a failure
                    // edit audit entry.
                    _auditLogManager.WriteEvent(user, AuditEventType.TaskRuleTaskEdit, AuditOutcome.Failure, discoveryDetails.Label);
                    return new StatusCodeResult(StatusCodes.Status405MethodNotAllowed);
                }
            }
            else
            {
                //delete previous job, add new definition
                _discoveryManager.DeleteDiscoveryJobs(new List<string>() { jobName });
                // Without syncing, the job is replaced by deleting it and then adding the new
                // definition; between the two calls no job exists under that name.
                _discoveryManager.AddDiscoveryTask(discoveryDetails, user);
            }
            
            // The success entry is written on both the synced and unsynced paths.
            _auditLogManager.WriteEvent(user, AuditEventType.TaskRuleTaskEdit, AuditOutcome.Success, discoveryDetails.Label);

            return new OkResult();
        }

        /// <summary>
        /// Returns the scheduled discovery task details.
        /// </summary>
        /// <param name="jobName">Job name</param>
        /// <returns></returns>
        [HttpGet]
        [Microsoft.AspNetCore.Mvc.Route("view/{jobName}")]
        [Microsoft.AspNetCore.Mvc.Produces(typeof(DiscoveryDetails))]
        [SwaggerRequestExamples(typeof(DiscoveryDetails), typeof(DiscoveryDetailsExample))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(DiscoveryDetails))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> GetDiscoveryTask(string jobName)
        {
            // Blank names are rejected before any lookup.
            if (string.IsNullOrEmpty(jobName))
            {
                _logger.LogWarning("GetDiscoveryTask(): Invalid job name");
                return new BadRequestObjectResult("Job Name can't be empty");
            }

            // A missing job is not turned into 404; the null result is passed to OkObjectResult.
            var result = await _discoveryManager.GetDiscoveryJob(jobName);

            if (result != null)
            {
                // The three secrets are cleared on the returned object before it is serialised
                // into the response.
                result.DeviceConnectionParams.LoginPassword = string.Empty;
                result.DeviceConnectionParams.SnmpV3Password = string.Empty;
                result.DeviceConnectionParams.CommandCenterPassword = string.Empty;
            }
           

            return new OkObjectResult(result);            
        }

        /// <summary>
        /// Returns scheduled discovery task list.
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Microsoft.AspNetCore.Mvc.Route("view-scheduled")]
        [Microsoft.AspNetCore.Mvc.Produces(typeof(IEnumerable<DiscoveryInfo>))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(IEnumerable<DiscoveryInfo>))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> GetSheduledDiscoveryTasks([FromQuery] bool readFromDordalix)
        {
            // get discovery tasks from DORDALIX only if needed and we are not on a secure mode (in secure mode tasks are retrieved from the DORDALIX before gateway login)
            bool dordalixSyncResult = true;
            // Syncing from DORDALIX happens only when requested and outside secure mode;
            // IsSecureMode reads AppSettings through the IoC container each time it is accessed.
            if (readFromDordalix && !IsSecureMode)
            {
                var user = HttpContext?.Authentication.GetUserLogin();

                // internal_call is mapped to admin before it is passed to the sync.
                if (user == "internal_call")
                {
                    user = "admin";
                }

                // Pulls task data from DORDALIX before the local list is read; the boolean only
                // selects the status code.
                dordalixSyncResult = await _discoveryManager.GetDordalixDiscoveryData(user);
                _logger.LogDebug($"DORDALIX sync result {dordalixSyncResult}");
            }

            // The local list is returned either way; after a failed sync it is still sent, but
            // under 405.
            IEnumerable<DiscoveryInfo> tasks = await _discoveryManager.GetDiscoveryScheduledTasks();
            if (dordalixSyncResult)
                return new OkObjectResult(tasks);
            else
                return new ObjectResult(tasks) { StatusCode = StatusCodes.Status405MethodNotAllowed };
        }

        /// <summary>
        /// Reschedules periodic discovery tasks.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Microsoft.AspNetCore.Mvc.Route("reschedule-periodic-discovery")]
        [Versions("SyreVo1.9")]
        public async Task<IActionResult> ReschedulePeriodicDiscoveries()
        {
            // Delegates entirely to the manager and answers 200 once it completes; exceptions are
            // left to the controller's UnhandledExceptionFilter.
            await _discoveryManager.ReschedulePeriodicDiscoveries();

            return Ok();
        }

       
        /// <summary>
        /// Runs discovery process.
        /// </summary>
        /// <param name="discoveryDetails">Target details</param>
        /// <param name="discoveryType">Discovery type</param>
        /// <returns>Task Id</returns>
        [HttpPost]
        [Microsoft.AspNetCore.Mvc.Route("discover")]
        [Microsoft.AspNetCore.Mvc.Produces(typeof(int))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(int))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> Discover([FromBody] List<DiscoveryDetails> discoveryDetails, [FromQuery] DiscoveryType discoveryType)
        {
            // Each definition is validated with the request's discovery type, so the MaxTargets
            // and MaxRanges limits apply only to DiscoveryWizard requests; the first invalid entry
            // ends the request with 400.
            foreach (var discovery in discoveryDetails)
            {
                IActionResult objResult;
                if (!IsDiscoveryDetailsObjectValid(discovery, out objResult, discoveryType))
                {
                    return objResult;
                }

                // Defaults are fetched only when a secret needs replacing, and once found they are
                // reused for the other secrets of the same definition. With no default entry the
                // submitted secret is kept, whereas AddDiscoveryTask sets it to null.
                DiscoveryDetails discoveryDetailsSettings = null;
                if (discovery.DeviceConnectionParams.IsNewPasswordSet == null ||
                   !discovery.DeviceConnectionParams.IsNewPasswordSet.IsNewCCRXPasswordSet)
                {
                    if (discoveryDetailsSettings == null)
                    {
                        discoveryDetailsSettings = _discoveryManager.GetDefaultDiscoverySettings(true).FirstOrDefault();
                    }
                    if (discoveryDetailsSettings != null)
                    {
                        discovery.DeviceConnectionParams.CommandCenterPassword = discoveryDetailsSettings.DeviceConnectionParams.CommandCenterPassword;
                    }
                }

                // Same rule for the SNMPv3 password.
                if (discovery.DeviceConnectionParams.IsNewPasswordSet == null ||
                    !discovery.DeviceConnectionParams.IsNewPasswordSet.IsNewSnmpv3PasswordSet)
                {
                    if (discoveryDetailsSettings == null)
                    {
                        discoveryDetailsSettings = _discoveryManager.GetDefaultDiscoverySettings(true).FirstOrDefault();
                    }
                    if (discoveryDetailsSettings != null)
                    {
                        discovery.DeviceConnectionParams.SnmpV3Password = discoveryDetailsSettings.DeviceConnectionParams.SnmpV3Password;
                    }
                }

                // Same rule for the login password.
                if (discovery.DeviceConnectionParams.IsNewPasswordSet == null ||
                    !discovery.DeviceConnectionParams.IsNewPasswordSet.IsNewLoginPasswordSet)
                {
                    if (discoveryDetailsSettings == null)
                    {
                        discoveryDetailsSettings = _discoveryManager.GetDefaultDiscoverySettings(true).FirstOrDefault();
                    }
                    if (discoveryDetailsSettings != null)
                    {
                        discovery.DeviceConnectionParams.LoginPassword = discoveryDetailsSettings.DeviceConnectionParams.LoginPassword;
                    }
                }
            }

            // An active discovery blocks a new one: its id is returned with 409 and nothing is
            // started.
            int activeDiscoveryTaskId = _discoveryManager.GetActiveDiscoveryTaskId();

            if (activeDiscoveryTaskId != -1)
            {
                _logger.LogWarning($"Discover(): Active discovery task is found with ID = {activeDiscoveryTaskId}");
                return new ObjectResult(activeDiscoveryTaskId) { StatusCode = 409 };
            }

            var user = HttpContext?.Authentication.GetUserLogin();

            // internal_call requests run as admin.
            if (user == "internal_call")
            {
                user = "admin";
            }

            int scheduledResult;
            // TaskRulesTask definitions are stored and run through AddAndRunDiscoveryTask; every
            // other type goes to InitiateDiscovery.
            if (discoveryType == DiscoveryType.TaskRulesTask)
            {
                scheduledResult = await _discoveryManager.AddAndRunDiscoveryTask(discoveryDetails, user, discoveryType);
            }
            else
            {
                scheduledResult = await _discoveryManager.InitiateDiscovery(discoveryDetails, user, discoveryType);
            }

            return new OkObjectResult(scheduledResult); //Return discovered tasks Ids for other reuests like Get task-status
        }

        /// <summary>
        /// Gets discovered devices stats.
        /// </summary>
        /// <param name="taskId">Task identifier</param>
        /// <returns>Count of discovered devices</returns>
        [HttpGet]
        [Microsoft.AspNetCore.Mvc.Route("discovered-devices/{taskId}")]
        [Microsoft.AspNetCore.Mvc.Produces(typeof(int?))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(int?))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> GetDiscoveredDevices(int taskId)
        {
            // Negative ids are rejected before any call to the task manager.
            if (taskId < 0)
            {
                _logger.LogWarning("GetDiscoveredDevices(): Invalid taskId");
                return new BadRequestObjectResult("Task Id should be greater than 0");
            }

            // Fetches the task's details from tasks/{taskId}/details on the task manager,
            // resolving the endpoint from the registry on every call.
            TaskDetailsResult response = await PostHelper.GetRequest<TaskDetailsResult>
                (TaskRoutes.TaskRouteHelper((await _serviceRegistry.GetService(ServiceName.TaskManager)).ServiceEndpoint.ToString(), "tasks/{taskId}/details", taskId.ToString()));

            // JsonDefinitions holds a serialized ScheduleTaskRequest; when it is empty, fails to
            // deserialise into an object, or lists no targets, the answer is 500 with the same
            // message.
            if (string.IsNullOrEmpty(response.TaskDetails.JsonDefinitions))
            {
                return new ObjectResult("Unable to retrieve task targets") { StatusCode = StatusCodes.Status500InternalServerError };
            }
            var requestDefinition = JsonConvert.DeserializeObject<ScheduleTaskRequest>(response.TaskDetails.JsonDefinitions);
            if (requestDefinition == null)
            {
                return new ObjectResult("Unable to retrieve task targets") { StatusCode = StatusCodes.Status500InternalServerError };
            }
            List<OperationTarget> targets = requestDefinition.Targets;
            if (targets == null || targets.Count <= 0)
            {
                return new ObjectResult("Unable to retrieve task targets") { StatusCode = StatusCodes.Status500InternalServerError };
            }

            // Only Host targets are counted, and their target strings are looked up as device ids.
            // Example: two Host targets and one target of another type send two strings to the
            // lookup, and the answer is the number of ids it returns.
            var hostTargets = targets.Where(t => t.TargetType == TargetType.Host)
                .Select(t => t.Target).ToList();

            // IDeviceDataAccess is resolved from the IoC container rather than injected through
            // the constructor.
            int count = IoC.Instance().Get<IDeviceDataAccess>().GetDeviceIds(hostTargets, false).Count();

            return new OkObjectResult(count);
        }

        /// <summary>
        /// Gets discovery default settings.
        /// </summary>
        /// <returns>List of discovery commands</returns>
        [HttpGet]
        [Microsoft.AspNetCore.Mvc.Route("settings")]
        [Microsoft.AspNetCore.Mvc.Produces(typeof(DiscoveryDetails))]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(DiscoveryDetails))]
        [SwaggerResponseExamples(typeof(DiscoveryDetails), typeof(DiscoverySettingsExample))]
        [Versions("SyreVo1.0")]
        public IActionResult GetDiscoveryDefaultSettings()
        {
            try
            {
                // Called here without the true argument that this controller passes when filling
                // in secrets.
                List<DiscoveryDetails> response = _discoveryManager.GetDefaultDiscoverySettings();
                // A null list is reported as 500; an empty list is returned with 200.
                if (response == null)
                {
                    return new ObjectResult("Discovery Default Settings were not loaded") { StatusCode = StatusCodes.Status500InternalServerError };
                }
                return new OkObjectResult(response);
            }
            catch (Exception e)
            {
                // Exceptions are caught here and their message is returned with 500.
                return new ObjectResult("ERROR: GetDiscoveryDefaultSettings - " + e.Message) { StatusCode = StatusCodes.Status500InternalServerError };
            }
        }

        /// <summary>
        /// Cancels discovery.
        /// </summary>
        /// <param name="taskId">Task identifier</param>
        /// <returns></returns>        
        [HttpGet]
        [Microsoft.AspNetCore.Mvc.Route("cancel/{taskId}")]
        [SwaggerResponse(HttpStatusCode.OK)]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> CancelDiscovery(int taskId)
        {
            // Cancellation is a POST to tasks/cancel on the task manager, carrying a single task
            // id.
            string request = TaskRoutes.TaskRouteHelper((await _serviceRegistry.GetService(ServiceName.TaskManager)).ServiceEndpoint.ToString(), "tasks/cancel");
            var cancelRequest = new TaskIdsRequest();
            cancelRequest.TaskIds = new int[] { taskId };
            var cancelResult = await PostHelper.PostRequest(request, cancelRequest);
            // Any status of 400 or above from the task manager is passed straight back, and lower
            // codes become 200. Example: a 404 from the task manager gives 404 here.
            if ((int)cancelResult.StatusCode >= 400)
            {
                return new StatusCodeResult((int)cancelResult.StatusCode);
            }
            return new OkResult();
        }

        /// <summary>
        /// Returns active discovery task id (if any active).
        /// </summary>
        /// <returns>Active discovery task id or -1</returns>
        [HttpGet]
        [Microsoft.AspNetCore.Mvc.Route("active-discovery-task-id")]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(int))]
        [Versions("SyreVo1.0")]
        public IActionResult GetActiveDiscoveryTaskId()
        {
            // -1 means no discovery is active.
            int result = _discoveryManager.GetActiveDiscoveryTaskId();
            _logger.LogDebug($"GetActiveDiscoveryTaskId(): Active discovery task ID = {result}");
            return new OkObjectResult(result);
        }

        /// <summary>
        /// Returns if any task scheduled.
        /// </summary>
        /// <returns>Result code</returns>
        [HttpGet]
        [Microsoft.AspNetCore.Mvc.Route("is_any_task_scheduled")]
        [SwaggerResponse(HttpStatusCode.OK, Type = typeof(bool))]
        [Versions("SyreVo1.0")]
        public async Task<IActionResult> IsAnyTaskScheduled()
        {
            // Turns the manager's count into a boolean: zero gives false, and any positive count
            // gives true.
            int value = await _discoveryManager.GetScheduledDiscoveryTasksCount();

            _logger.LogDebug($"IsAnyTaskScheduled(): {value} scheduled discovery tasks has been found");

            return new OkObjectResult(value > 0);
        }

        #region Protected Methods

        /// <summary>
        ///     Handles the notify event request.
        /// </summary>
        /// <param name="applicationEvent">The application event.</param>
        protected override void HandleNotifyEventRequest(ApplicationEvent applicationEvent)
        {
            // The whole handler is wrapped so that any failure, including exceptions raised by the
            // blocking Result and Wait calls, is logged and does not leave the method.
            try
            {
                _logger.LogDebug($"HandleNotifyEventRequest(): {applicationEvent.EventType} ...");
                // Only PersistTaskFinished events are acted on; other event types are logged at
                // entry and then ignored.
                if (ApplicationEventType.PersistTaskFinished == applicationEvent.EventType)
                {
                    // The event arguments carry, as JSON, the finished task's id and its operation
                    // types.
                    PersisTaskFinishedEventModel eventModel =
                        JsonConvert.DeserializeObject<PersisTaskFinishedEventModel>(applicationEvent.EventArgs.Value);

                    // A task whose operation types include GWDiscovery takes this branch even when
                    // RegisterDevice is also present.
                    if (eventModel.OperationTypes.Contains(OperationType.GWDiscovery))
                    {
                        // Discovered devices are read before the task request. Each pair's key is
                        // used as the device id for auditing and registration, and the value is
                        // only logged in protected form.
                        IEnumerable<KeyValuePair<string, string>> discoveredDevices = _discoveryManager.GetDiscoveredDevices(eventModel.TaskId).Result;

                        // With no stored request for the task, the handler returns after the
                        // device lookup, without auditing or notifying.
                        var discoveryRequest = _discoveryManager.GetTaskRequest(eventModel.TaskId);

                        if (discoveryRequest == null)
                        {
                            return;
                        }

                        _logger.LogDebug($"HandleNotifyEventRequest(): Handling discovery task request. Task id = {eventModel.TaskId}");

                        // Refresh times are updated for each discovery definition in the request;
                        // only when that succeeds is the data uploaded to DORDALIX, with both
                        // arguments null.
                        bool dordalixReportResult = _discoveryManager.UpdateLastRefreshTime(discoveryRequest.DiscoveryDetailsToTargets.Select(pair => pair.Key).ToList());
                        if (dordalixReportResult)
                        {
                            var uploadResult = _discoveryManager.UpdateDiscoveryData(null, null).Result;
                            _logger.LogDebug($"HandleNotifyEventRequest data updated to DORDALIX {uploadResult}");
                        }

                        // Each discovered device gets its own success entry under the System user,
                        // all in one session.
                        using (var session = _auditLogManager.CreateAuditLogSession("System"))
                        {
                            foreach (var device in discoveredDevices)
                            {
                                session.Write(AuditEventType.TaskRuleDeviceDiscovered, AuditOutcome.Success, device.Key);
                            }
                        }

                        // Device ids are hashed and values masked before they are logged.
                        _logger.LogDebug("HandleNotifyEventRequest(): Discovered device Ids for Rule manager notification: "
                                         + string.Join(", ", discoveredDevices.Select(pair => LogProtector.Hash(pair.Key) + ":" + SensitiveValuesProtection.GetProtectedValue(pair.Value))));

                        // The task-finished notification is created for every discovery type,
                        // before the type check below.
                        _discoveryManager.CreateDiscoveryTaskFinishedNotification(eventModel.TaskId);
           
                        _logger.LogDebug($"HandleNotifyEventRequest(): TaskFinishedNotification for Task {eventModel.TaskId}");

                        _logger.LogDebug("HandleNotifyEventRequest(): Discovery type is " + discoveryRequest.DiscoveryType);

                        // Devices from SingleDeviceReplacement discoveries are not reported for
                        // registration and do not trigger the polling update or the refresh-time
                        // reset; they only get the proxy update below.
                        if (discoveryRequest.DiscoveryType != DiscoveryType.SingleDeviceReplacement)
                        {
                            _logger.LogDebug("HandleNotifyEventRequest(): Discovery type is not DeviceListSync");
                            List<string> autoDiscoveredDevicesIds = new List<string>();
                            List<string> otherDiscoveredDevices = new List<string>();
                            List<string> discoveredDevicesIds = new List<string>();

                            foreach (var discoveredDevice in discoveredDevices)
                            {
                                discoveredDevicesIds.Add(discoveredDevice.Key);
                            }

                            // The split is all or nothing: if any definition in the request has
                            // AutoRegistration set, every discovered device goes to the automatic
                            // list, otherwise every device goes to the other list. Example: two
                            // definitions, one with AutoRegistration, that find five devices in
                            // total put all five in the automatic list.
                            if (discoveryRequest.DiscoveryDetailsToTargets.Any(item => item.Key.AutoRegistration))
                            {
                                autoDiscoveredDevicesIds.AddRange(discoveredDevicesIds);
                            }
                            else
                            {
                                otherDiscoveredDevices.AddRange(discoveredDevicesIds);
                            }

                            _logger.LogDebug("HandleNotifyEventRequest(): Discovered device Ids that should be automatically registered: "
                                             + string.Join(", ", autoDiscoveredDevicesIds.Select(x => LogProtector.Hash(x))));
                            _logger.LogDebug("HandleNotifyEventRequest(): Discovered device Ids that shouldn't be automatically registered: "
                                             + string.Join(", ", otherDiscoveredDevices.Select(x => LogProtector.Hash(x))));

                            // Initiate polling intervals
                            _discoveryManager.UpdatePollingIntervals().Wait();

                            // Polling intervals are updated and waited for before the rule manager
                            // is notified.
                            _logger.LogDebug("HandleNotifyEventRequest(): Polling intervals are updated");

                            // The model and the ApplicationEvent wrapping it both use
                            // DevicesForRegistration; the model is serialised into
                            // EventArgs.Value, the same shape this handler reads from incoming
                            // events.
                            GWDevicesDiscoveredEventModel eventArgsModel = new GWDevicesDiscoveredEventModel
                            {
                                OtherDeviceIds = otherDiscoveredDevices,
                                AutoDeviceRegistrationDeviceIds = autoDiscoveredDevicesIds,
                                EventType = ApplicationEventType.DevicesForRegistration,
                                DiscoveryType = discoveryRequest.DiscoveryType
                            };
                            ApplicationEvent notifyEvent = new ApplicationEvent
                            {
                                EventType = ApplicationEventType.DevicesForRegistration,
                                EventArgs = new ApplicationEventArgs
                                {
                                    Value = JsonConvert.SerializeObject(eventArgsModel)
                                }
                            };
                            // The rule manager endpoint is resolved through the IoC container, and
                            // the event is posted to its events/report route.
                            String url = RuleRoutes.TaskRouteHelper((IoC.Instance().Get<IRuleManagerClient>().GetServiceEndpoint()).Result.ToString(),
                                                                  "events/report");

                            _logger.LogDebug("HandleNotifyEventRequest(): Notify rule URL is " + SensitiveValuesProtection.GetProtectedUrl(url));

                            // The post result is only logged; a failed notification does not
                            // prevent the refresh-time reset that follows.
                            var ruleNotifyresult = PostHelper.PostRequest(url, notifyEvent).Result;

                            _logger.LogDebug($"HandleNotifyEventRequest(): Rule notify result code is {ruleNotifyresult.StatusCode}");

                            //reset refreshTime since notification about discovered devices was already sent for processing
                            _discoveryManager.RunTasksEmptyRefreshTime().Wait();

                            _logger.LogDebug($"HandleNotifyEventRequest(): {applicationEvent.EventType}: ruleNotifyresult: {ruleNotifyresult}");
                        }
                        // Every distinct target of the request, across all its definitions, is
                        // passed to UpdateDeviceUseGWProxy, whatever the discovery type.
                        _discoveryManager.UpdateDeviceUseGWProxy(discoveryRequest.DiscoveryDetailsToTargets.SelectMany(pair => pair.Value).Distinct().ToList());
                    }
                    else if (eventModel.OperationTypes.Contains(OperationType.RegisterDevice))
                    {
                        // For RegisterDevice tasks only the proxy update runs, and only when the
                        // manager returns at least one target.
                        var registerDeviceTargets = _discoveryManager.GetRegisterDeviceTargets(eventModel.TaskId);

                        if (registerDeviceTargets == null || registerDeviceTargets.Count == 0)
                        {
                            return;
                        }
                        _discoveryManager.UpdateDeviceUseGWProxy(registerDeviceTargets);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the exception and not rethrown.
                _logger.LogError(ex, $"HandleNotifyEventRequest() throws");
            }
        }

        /// <summary>
        /// This method validates discovery task details object.
        /// </summary>
        /// <param name="discoveryDetails">Discovery details</param>
        /// <param name="validationResult"></param>
        /// <param name="discoveryType"></param>
        /// <returns></returns>
        protected bool IsDiscoveryDetailsObjectValid(DiscoveryDetails discoveryDetails, out IActionResult validationResult, DiscoveryType discoveryType = DiscoveryType.PeriodicSync)
        {
            // Checks run in a fixed order and the first failure wins, leaving a 400 result in
            // validationResult; on success it stays null. The default PeriodicSync type skips the
            // wizard-only count limits.
            validationResult = null;

            if (discoveryDetails == null)
            {
                _logger.LogWarning("Discover: discoveryDetails is null");
                validationResult = new BadRequestObjectResult("discoveryDetails is null");

                return false;
            }

            // Exactly one of the four method objects must be set: none gives the selection
            // message, and two or more give the single-method message.
            if (discoveryDetails.ByLocalNetwork == null && discoveryDetails.ByAddresses == null && discoveryDetails.ByRangesAddresses == null && discoveryDetails.ByImportingAddresses == null)
            {
                _logger.LogWarning("Discover: Method should be selected");
                validationResult = new BadRequestObjectResult("Discovery Method should be selected");

                return false;
            }
            // Example: with ByAddresses and ByRangesAddresses both set, methodsCount reaches 2 and
            // the request is rejected.
            var methodsCount = 0;
            if (discoveryDetails.ByLocalNetwork != null)
            {
                methodsCount++;
            }
            if (discoveryDetails.ByAddresses != null)
            {
                methodsCount++;
            }
            if (discoveryDetails.ByRangesAddresses != null)
            {
                methodsCount++;
            }
            if (discoveryDetails.ByImportingAddresses != null)
            {
                methodsCount++;
            }
            if (methodsCount > 1)
            {
                _logger.LogWarning("Discover: only 1 method should be selected");
                validationResult = new BadRequestObjectResult("Only 1 Method should be selected");

                return false;
            }

            if (discoveryDetails.ByLocalNetwork != null)
            {
                // A local network scan needs at least one address family.
                if (!discoveryDetails.ByLocalNetwork.UseIPv4 && !discoveryDetails.ByLocalNetwork.UseIPv6)
                {
                    validationResult = new BadRequestObjectResult("By Local Network: At least one should be selected: IPv4, IPv6");

                    return false;
                }
            }

            if (discoveryDetails.ByAddresses != null)
            {
                if (discoveryDetails.ByAddresses.Addresses == null || !discoveryDetails.ByAddresses.Addresses.Any())
                {
                    validationResult = new BadRequestObjectResult("Addresses collection is empty");

                    return false;
                }

                // Each address string may be at most 255 characters; its content is not parsed
                // here.
                if (discoveryDetails.ByAddresses.Addresses.Any(addr => addr.Length > 255))
                {
                    validationResult = new BadRequestObjectResult("Specified address is too long");

                    return false;
                }
            }

            if (discoveryDetails.ByRangesAddresses != null)
            {
                if (discoveryDetails.ByRangesAddresses.RangesAddresses == null || !discoveryDetails.ByRangesAddresses.RangesAddresses.Any())
                {
                    validationResult = new BadRequestObjectResult("Ranges addresses collection is empty");

                    return false;
                }

                // Each range needs two parseable IP addresses, and IpHelper.GetIPRange must yield
                // at least one address for it.
                foreach (DiscoveryRange froDiscoveryRange in discoveryDetails.ByRangesAddresses.RangesAddresses)
                {
                    IPAddress rangeStart, rangeEnd;
                    if (!IPAddress.TryParse(froDiscoveryRange.StartIp, out rangeStart)
                        || !IPAddress.TryParse(froDiscoveryRange.EndIp, out rangeEnd)
                        )
                    {
                        validationResult = new BadRequestObjectResult("Incorrect IP address");
                        return false;
                    }
                    // GetIPRange is given the original strings rather than the parsed values; an
                    // empty result rejects the request.
                    var targets = IpHelper.GetIPRange(froDiscoveryRange.StartIp, froDiscoveryRange.EndIp);
                    if (!targets.Any())
                    {
                        validationResult = new BadRequestObjectResult("Incorrect IP range");
                        return false;
                    }
                }
            }

            if (discoveryDetails.ByImportingAddresses != null)
            {
                // Imported address lists need at least one entry but are not length-checked.
                if (discoveryDetails.ByImportingAddresses.Addresses == null || !discoveryDetails.ByImportingAddresses.Addresses.Any())
                {
                    validationResult = new BadRequestObjectResult("Addresses collection is empty");

                    return false;
                }
            }

            // Connection parameters are checked after the method, so a definition that fails both
            // is reported for the method.
            if (discoveryDetails.DeviceConnectionParams == null)
            {
                validationResult = new BadRequestObjectResult("Connection parameters are empty");
                return false;
            }

            // Exactly one SNMP mode must be chosen: neither mode and both modes fail with the same
            // message.
            if (!discoveryDetails.DeviceConnectionParams.IsUseSnmpv1v2 && !discoveryDetails.DeviceConnectionParams.IsUseSnmpv3)
            {
                validationResult = new BadRequestObjectResult("Connection parameters are invalid");
                return false;
            }

            if (discoveryDetails.DeviceConnectionParams.IsUseSnmpv1v2 && discoveryDetails.DeviceConnectionParams.IsUseSnmpv3)
            {
                validationResult = new BadRequestObjectResult("Connection parameters are invalid");
                return false;
            }

            // Further field rules are left to DeviceConnectionParams.IsValidData.
            if (!discoveryDetails.DeviceConnectionParams.IsValidData())
            {
                validationResult = new BadRequestObjectResult("Connection parameters are not valid");
                return false;
            }

            // validate target count
            if (discoveryType == DiscoveryType.DiscoveryWizard)
            {
                // The count limits apply only to DiscoveryWizard requests. Example: with a
                // MaxTargets of 100, a wizard request with 101 addresses fails, while the same
                // request validated as PeriodicSync passes.
                if (discoveryDetails.ByAddresses != null
                && discoveryDetails.ByAddresses.Addresses != null
                && discoveryDetails.ByAddresses.Addresses.Count() > DiscoverySettings.MaxTargets)
                {
                    validationResult = new BadRequestObjectResult($"IP addresses count is bigger than maximum allowed; max allowed: {DiscoverySettings.MaxTargets}");
                    return false;
                }

                // The range limit counts ranges, not the addresses inside them, so a single wide
                // range counts as one.
                if (discoveryDetails.ByRangesAddresses != null
                    && discoveryDetails.ByRangesAddresses.RangesAddresses != null
                    && discoveryDetails.ByRangesAddresses.RangesAddresses.Count() > DiscoverySettings.MaxRanges)
                {
                    validationResult = new BadRequestObjectResult($"IP address ranges count is bigger than maximum allowed; max allowed: {DiscoverySettings.MaxRanges}");
                    return false;
                }
            }

            return true;
        }
        #endregion Protected Methods
    }
}
