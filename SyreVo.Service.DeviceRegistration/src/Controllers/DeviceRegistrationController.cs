/*
 * Exposes HTTP endpoints under device-registration to authorized callers. They register a batch of
 * devices as a task, read a task's status, and fetch registration presets for one device or
 * without one. Each endpoint checks its input, logs, and hands the work to the injected
 * IDeviceRegistrationService. The base worker controller receives the request container, worker
 * service, logger and audit log manager. Registration and preset failures are caught and turned
 * into status-code results. The status endpoint has no try/catch of its own.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Authentication;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.DomainModel.AspNetCore.Mvc;
using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;
using SyreVo.Service.DeviceRegistration.Services;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.DeviceRegistration.RequestModels;
using SyreVo.Worker.DeviceRegistration.Controllers;
using SyreVo.Worker.DeviceRegistration.Services;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Swashbuckle.SwaggerGen.Annotations;
using OBROVIK.Utility.DomainModel.Exceptions;
using KDM.Service.Device.Filters.Attribute;

namespace SyreVo.Service.DeviceRegistration.Controllers
{
	[Authorize]
	[Route("device-registration")]
	[UnhandledExceptionFilter(typeof(DeviceRegistrationController))]
	public class DeviceRegistrationController : DeviceRegistrationWorkerController<DeviceRegistrationController>
	{
		#region Private Fields

		/// <summary>
		/// Separate from the worker service passed to the base class. Every endpoint here calls
		/// only this one.
		/// </summary>
		private readonly IDeviceRegistrationService _service;

		#endregion

		#region Public Constructors

		public DeviceRegistrationController(IRequestContainer requestContainer, 
											ILogger<DeviceRegistrationController> logger, 
											IDeviceRegistrationService deviceRegistrationService,
											IDeviceRegistrationWorkerService workerService, 
											IAuditLogManager auditLogManager)
			:base(requestContainer, workerService, logger, auditLogManager)
		{
			this._service = deviceRegistrationService;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Registers multiple Device into configuration
		/// </summary>
		/// <param name="registrationRequest">DeviceRegistrationRequest</param>
		/// <returns>RegisterTaskId</returns>
		[HttpPost]
		[Route("register-devices")]
		[Produces(typeof(int))]
		[SwaggerResponse(HttpStatusCode.OK, Type = typeof(int))]
		[Versions("v0.8")]
		public async Task<IActionResult> RegisterDevices([FromBody] DeviceRegistrationRequest registrationRequest)
		{
			// Model binding validation runs first. On failure the ModelState errors go back as a
			// 400 before any password check runs.
			if (!this.ModelState.IsValid)
			{
				logger.LogWarning("RegisterDevices(): Device registration request is not valid");

				return new BadRequestObjectResult(ModelState);
			}

			string invalidPairs;
			// ValidateUnencryptedPasswords reports the offending entries through invalidPairs. The
			// same string is both logged and returned as the 400 body.
			if(!registrationRequest.ValidateUnencryptedPasswords(out invalidPairs))
			{
				logger.LogWarning($"RegisterDevices(): Device registration request contains non-valid passwords: {invalidPairs}");

				return new BadRequestObjectResult(invalidPairs);
			}

			// Device ids are logged through LogProtector.Hash and the settings through
			// LogProtector.Protect, not as plain text. Both lines dereference DeviceIds and
			// RegistrationSettings, so these must be non-null by now.
			logger.LogDebug($"RegisterDevices(): Received request to register devices: {string.Join(", ", registrationRequest.DeviceIds.Select(x => LogProtector.Hash(x)))}");
			logger.LogDebug($"RegisterDevices(): RegistrationSettings settings: {LogProtector.Protect(registrationRequest.RegistrationSettings.ToString())}");

			try
			{
				// The login taken from the authentication context is passed to the service as the
				// task's creator.
				int? registrationTaskId = await _service.CreateTask(registrationRequest, this.HttpContext.Authentication.GetUserLogin());

				// A null id from CreateTask means no task was created. This maps to a 500 result
				// without an exception.
				if (registrationTaskId == null)
				{
					logger.LogWarning($"RegisterDevices(): Create Task failed");

					return new ObjectResult("Create Task failed") { StatusCode = 500 };
				}

				logger.LogDebug($"RegisterDevices(): Created taskId = {registrationTaskId}");

				// On success the body is just the numeric task id, which is the value the
				// status/{taskId} endpoint takes.
				return new ObjectResult(registrationTaskId);
			}
			catch (System.Exception e)
			{
				logger.LogError($"RegisterDevice(): Register Device was failed. Exception: {e.ToString()}");

				// An exception that IsNetworkUnreacheble recognises becomes a 503. Every other
				// exception becomes a 500 with the same message.
				if (e.IsNetworkUnreacheble())
				{
					logger.LogError("Network is unreacheble");
					return new ObjectResult("Register device was failed") { StatusCode = 503 };
				}

				return new ObjectResult("Register device was failed") { StatusCode = 500 };
			}
		}

		/// <summary>
		/// Get status of device registration task
		/// </summary>
		/// <param name="taskId">Register Task Id</param>
		/// <returns>DeviceRegistrationTaskStatus</returns>
		[HttpGet]
		[Route("status/{taskId}")]
		[Produces(typeof(DeviceRegistrationTaskStatus))]
		[SwaggerResponse(HttpStatusCode.OK, Type = typeof(DeviceRegistrationTaskStatus))]
		[Versions("v0.8")]
		public async Task<IActionResult> GetDeviceRegistrationTaskStatus(int taskId)
		{
			// Only negatives are rejected. For example, -1 returns 400, while 0 passes and goes to
			// the service.
			if (taskId < 0)
			{
				logger.LogWarning($"GetDeviceRegistrationTaskStatus(): Invalid taskId");

				return new BadRequestObjectResult("Task Id should be greater than 0");
			}

			// Whatever the service returns is wrapped in OkObjectResult. An exception thrown here
			// is not caught by this method.
			var status = await _service.GetDeviceRegistrationTaskStatus(taskId);

			return new OkObjectResult(status);
		}

		/// <summary>
		/// Gets device registartion presets for deviceId.
		/// </summary>
		/// <param name="deviceId">Id of Device</param>
		/// <returns>Registration Presets</returns>
		[HttpGet]
		[Route("registration-presets/{deviceId}")]
		[Produces(typeof(DeviceRegistrationPresets))]
		[SwaggerResponse(HttpStatusCode.OK, Type = typeof(DeviceRegistrationPresets))]
		[DeviceStatus("deviceId")]
		[Versions("SyreVo1.0")]
		public async Task<IActionResult> GetRegistrationPresets(string deviceId)
		{
			// GetDeviceRegistrationPresets is synchronous, so this async method awaits nothing.
			// Any exception gives a 500, and only a hash of the device id is logged.
			DeviceRegistrationPresets presets = null;
			try
			{
				presets = _service.GetDeviceRegistrationPresets(deviceId);
			}
			catch (System.Exception E)
			{
				logger.LogError($"GetRegistrationPresets(): Get {LogProtector.Hash(deviceId)} registation presets failed. Exception: {E.ToString()}");

				return new ObjectResult("Could not get registration presets") { StatusCode = 500 };
			}

			return new ObjectResult(presets);
		}

		/// <summary>
		/// Gets device registartion presets.
		/// </summary>
		/// <returns>Registration Presets</returns>
		[HttpGet]
		[Route("registration-presets")]
		[Produces(typeof(DeviceRegistrationPresets))]
		[SwaggerResponse(HttpStatusCode.OK, Type = typeof(DeviceRegistrationPresets))]
		[Versions("SyreVo1.0")]
		public async Task<IActionResult> GetRegistrationPresets()
		{
			DeviceRegistrationPresets presets = null;
			try
			{
				// Same flow as the per-device overload, but it passes null as the device id, which
				// is also the interface's default.
				presets = _service.GetDeviceRegistrationPresets(null);
			}
			catch (System.Exception E)
			{
				logger.LogError($"GetRegistrationPresets(): Obtaininment of registation presets failed. Exception: {E.ToString()}");

				return new ObjectResult("Could not get registration presets") { StatusCode = 500 };
			}

			return new ObjectResult(presets);
		}
		#endregion
	}
}
