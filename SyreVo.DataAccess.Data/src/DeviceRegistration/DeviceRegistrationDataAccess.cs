/*
 * Reads and writes device registration records in a database: authentication tokens, the assembled
 * data used to register a device, registration status and info, agent versions and per-task
 * counts. Each public method opens its own controller from DatabaseFactory with the inherited
 * Settings and ConnectionString. It then builds parameters through DbParamsHelper, runs a query
 * from the shared DeviceRegistrationQueries instance and maps rows with converter delegates.
 * Starting a registration goes through GetPermissionToStartDeviceRegistration, which checks limits
 * and marks the device as under registration inside a process-wide lock.
 * UpdateDeviceRegistrationStatus later removes that mark on failure or saves the status otherwise,
 * then writes the operation status.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.DataAccess.DbController.Models;
using OBROVIK.DataAccess.Data.Helpers;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.DeviceRegistration.Converters;
using SyreVo.DataAccess.Data.DeviceRegistration.Helpers;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.DeviceRegistration.Enums;
using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SyreVo.DataAccess.Data.DeviceRegistration
{
	/// <inheritdoc cref="IDeviceRegistrationDataAccess"/>
	public class DeviceRegistrationDataAccess : BaseDataAccess, IDeviceRegistrationDataAccess
	{
		/// <summary>
		/// Resolves the logger on first use through the lazy field below, so no logger is requested
		/// from the container until something is logged.
		/// </summary>
		private ILogger<DeviceRegistrationDataAccess> _logger => lazyLogger.Value;
		private readonly DeviceRegistrationQueries _queryProvider = new DeviceRegistrationQueries();
		/// <summary>
		/// GetLazy defers resolution of the logger from the IoC container until the first log call
		/// rather than at construction.
		/// </summary>
		private readonly Lazy<ILogger<DeviceRegistrationDataAccess>> lazyLogger = IoC.Instance().GetLazy<ILogger<DeviceRegistrationDataAccess>>();

		/// <inheritdoc />
		public AuthenticationTokens GetAuthenticationTokens(string deviceId)
		{
			// A fresh controller is created per call and disposed by the using block, also when
			// the catch below rethrows.
			using (IDbController controller = DatabaseFactory.CreateController(Settings, ConnectionString))
			{
				try
				{
					IDbDataParameter[] parameters = DbParamsHelper.CreateDeviceIdParams(controller, deviceId);
					// A null result means no token row was found for the device; it is returned to
					// the caller as null rather than raised as an error.
					AuthenticationTokens tokens = controller.Select(_queryProvider.SelectAuthenticationTokens,
						parameters,
						DeviceRegistrationConverter.Tokens);

					if (tokens != null)
					{
						_logger.LogDebug("GetAuthenticationTokens(): Obtained individual authentication tokens for device " + LogProtector.Hash(deviceId));
					}
					else
					{
						_logger.LogDebug("GetAuthenticationTokens(): Individual authentication tokens not found for device " + LogProtector.Hash(deviceId));
					}

					return tokens;
				}
				catch (Exception e)
				{
					// The device id is passed through LogProtector.Hash before logging, and the
					// bare throw rethrows with the original stack trace.
					_logger.LogError("GetAuthenticationTokens(): Exception occurred during getting authentication tokens for device " + LogProtector.Hash(deviceId) + " from DB: " + e);
					throw;
				}
			}
		}

		/// <inheritdoc />
		public void SaveAuthenticationTokens(string deviceId, AuthenticationTokens authenticationTokens)
		{
			// A null object or a missing access or refresh token skips the database entirely, so
			// an incomplete token pair is never written; the caller gets no error, only a warning
			// in the log.
			if (authenticationTokens == null || string.IsNullOrEmpty(authenticationTokens.AccessToken) || string.IsNullOrEmpty(authenticationTokens.RefreshToken))
            {
				_logger.LogWarning("SaveAuthenticationTokens(): Attempt to save empty authentication tokens for device " + LogProtector.Hash(deviceId));
				return;
			}

			using (IDbController controller = DatabaseFactory.CreateController(Settings, ConnectionString))
			{
				try
				{
					IDbDataParameter[] parameters = DbParamsHelper.CreateAuthenticationTokensParams(controller, deviceId, authenticationTokens);
					controller.ExecuteNonQuery(_queryProvider.UpdateAuthenticationTokens, parameters);

					_logger.LogDebug("SaveAuthenticationTokens(): Authentication tokens successfully saved for device " + LogProtector.Hash(deviceId));
				}
				catch (Exception e)
				{
					_logger.LogError("SaveAuthenticationTokens(): Exception occurred during saving authentication tokens for device " + LogProtector.Hash(deviceId) + ": " + e);
					throw;
				}
			}
		}

		/// <inheritdoc />
		public DeviceRegistrationData GetDataToRegisterDevice(string deviceId)
		{
			// Unlike the neighbouring methods there is no try/catch here, so database exceptions
			// reach the caller without being logged; when no base row exists the result stays null
			// and none of the follow-up queries run.
			DeviceRegistrationData registrationData;
			using (IDbController controller = DatabaseFactory.CreateController(Settings, ConnectionString))
			{
				// This one parameter array is reused for every query below, all of which filter by
				// the same device id.
				IDbDataParameter[] parameters = DbParamsHelper.CreateDeviceIdParams(controller, deviceId);
				registrationData =
						controller.Select(_queryProvider.SelectDeviceRegistrationBaseInfo,
							parameters,
							DeviceRegistrationConverter.DeviceRegistrationBaseInfo);

				if (registrationData != null)
				{
					// For a gateway connected by USB cable the host name read from the database is
					// cleared before the data is returned.
					if (registrationData.BaseInfo.GwConnectionType == ConnectionType.UsbCableConnect)
					{
						registrationData.BaseInfo.HostName = null;
					}

					if (registrationData.NetworkInfo?.WiFiInfo != null)
					{
						// Wi-Fi clients are read by running the base info query again with a
						// different converter, and only when the first pass produced a WiFiInfo
						// object.
						registrationData.NetworkInfo.WiFiInfo.Clients =
							controller.Select(_queryProvider.SelectDeviceRegistrationBaseInfo,
								parameters,
								DeviceRegistrationConverter.DeviceWifiClients);
					}

					(List<InputOptionUnit> InputOptionUnits,
						List<OutputOptionUnit> OutputOptionUnits,
						List<ScannerInfo> ScannerInfo) = controller.Select(_queryProvider.SelectDeviceOptionUnits, parameters, DeviceRegistrationConverter.DeviceOptionUnits);
					// One query yields input units, output units and scanner info together as a
					// tuple, which is split into the three properties.
					registrationData.InputOptionUnits = InputOptionUnits;
					registrationData.OutputOptionUnits = OutputOptionUnits;
					registrationData.ScannerInfo = ScannerInfo;

					registrationData.Toners =
						controller.Select(_queryProvider.SelectDeviceToners,
							parameters,
							DeviceRegistrationConverter.DeviceTonersInfo);
					registrationData.SupportedPolicyManagerFunctions =
						controller.Select(_queryProvider.SelectDevicePolicyManagerFunctions,
							parameters,
							DeviceRegistrationConverter.DevicePolicyManagerFunctions);
					registrationData.OptionSerialNumberInfo =
						controller.Select(_queryProvider.SelectDeviceOptionSerialNumbers,
							parameters,
							DeviceRegistrationConverter.DeviceOptionSerialNumbers);
					registrationData.SupportedRemoteMaintenanceFeatures =
						controller.Select(_queryProvider.SelectDeviceRemoteMaintenanceFeatures,
							parameters,
							DeviceRegistrationConverter.DeviceRemoteMaintenanceFeatures);
					registrationData.UsbDevicesInfo =
						controller.Select(_queryProvider.SelectDeviceUsbDevices,
							parameters,
							DeviceRegistrationConverter.DeviceUsbDevices);
					registrationData.DefaultUnits =
						controller.Select(_queryProvider.SelectDeviceDefaultUnits,
							parameters,
							DeviceRegistrationConverter.DeviceDefaultUnits);
					// Emulation info is always read with the query named for MS SQL, whatever the
					// database behind Settings.
					registrationData.EmulationInfo =
						controller.Select(_queryProvider.SelectDeviceEmulationInfoMsSql,
							parameters,
							DeviceRegistrationConverter.DeviceEmulationInfo);
				}
			}

			return registrationData;
		}

		/// <inheritdoc />
		public DeviceRegistrationStatus GetDeviceRegistrationStatus(string deviceId)
		{
			using (IDbController controller = DatabaseFactory.CreateController(Settings, ConnectionString))
			{
				try
				{
					IDbDataParameter[] parameters = DbParamsHelper.CreateDeviceIdParams(controller, deviceId);
					DeviceRegistrationStatus registrationStatus = controller.Select(_queryProvider.SelectDeviceRegistrationStatus,
						parameters,
						RegistrationResultConverter.DeviceRegistrationStatus);

					// A null status means the device row was not found, and the log says so
					// instead of printing a registration flag.
					_logger.LogDebug("GetDeviceRegistrationStatus(): Is device " + LogProtector.Hash(deviceId) +
									 " registered to DORDALIX: " + (registrationStatus?.IsRegistered.ToString() ?? "device is not found"));
					return registrationStatus;
				}
				catch (Exception e)
				{
					_logger.LogError("GetDeviceRegistrationStatus(): Exception occurred during getting registration status for device " + LogProtector.Hash(deviceId) + " from DB: " + e);
					throw;
				}
			}
		}

		/// <inheritdoc />
		public IEnumerable<DeviceRegistrationStatus> GetRegistrationStatuses(IEnumerable<string> deviceIds)
		{
			IEnumerable<DeviceRegistrationStatus> registrationStatuses;
			using (IDbController controller = DatabaseFactory.CreateController(Settings, ConnectionString))
			{
				// The sequence is enumerated by Count() and again when the ids are consumed, so a
				// lazily built sequence runs more than once. With 199 ids the query gets one
				// parameter per id; with 200 or more the helper builds the SQL from the ids and
				// the "@deviceIds" placeholder name, and the query runs without a parameter array.
				if (deviceIds.Count() < 200)
				{
					IDbDataParameterForList dbParams = DbParamsHelper.GetDeviceIdsParameters(
						controller,
						deviceIds.ToArray(),
						_queryProvider.SelectRegistrationStatuses);

					registrationStatuses = controller.Select(dbParams.Query,
						dbParams.ParametersArray,
						RegistrationResultConverter.DeviceRegistrationStatuses);
				}
				else
				{
					DataAccessUnlimitedHelper unlimitedHelper = new DataAccessUnlimitedHelper(controller);
					var sql = unlimitedHelper.GetUnlimitedQuery(deviceIds, _queryProvider.SelectRegistrationStatuses, "@deviceIds");

					registrationStatuses = controller.Select(
						sql,
						RegistrationResultConverter.DeviceRegistrationStatuses);
				}
			}

			return registrationStatuses;
		}

		/// <inheritdoc />
		public void UpdateDeviceRegistrationStatus(DeviceRegistrationResult registrationResult)
		{
			// A null registrationResult throws here, before any database work.
			_logger.LogDebug("UpdateDeviceRegistrationStatus(): Device registration result: " + registrationResult.ToString());
			// On failure no status is saved; instead the under-registration mark set by
			// GetPermissionToStartDeviceRegistration is deleted, which frees its slot in the limit
			// count. Errors in this branch are logged and not rethrown, so the operation status
			// below is still written.
			if (registrationResult.Result == RegistrationResult.Failed)
			{
				_logger.LogDebug("UpdateDeviceRegistrationStatus(): No need to save failed registration result");
				using (IDbController controller = DatabaseFactory.CreateController(Settings, ConnectionString))
				{
					try
					{
						IDbDataParameter[] parameters = DbParamsHelper.CreateDeviceIdParams(controller, registrationResult.DeviceId);
						int affectedRows = controller.ExecuteNonQuery(_queryProvider.DeleteDeviceUnderRegistrationMark, parameters);
						// Exactly one deleted row is the expected outcome; any other count, such
						// as 0 when no mark exists, is only logged as a warning.
						if (affectedRows == 1)
						{
							_logger.LogDebug("GetPermissionToStartDeviceRegistration(): The under registration mark is deleted for device " + LogProtector.Hash(registrationResult.DeviceId));
						}
						else
						{
							_logger.LogWarning($"GetPermissionToStartDeviceRegistration(): Unable to delete the under registration mark for device {LogProtector.Hash(registrationResult.DeviceId)}. Affected rows = {affectedRows}");
						}
					}
					catch (Exception e)
					{
						_logger.LogError("UpdateDeviceRegistrationStatus(): Exception occurred during erasing device registration time: " + e);
					}
				}
			}
			else
			{
				_logger.LogDebug("UpdateDeviceRegistrationStatus(): Group name = "+registrationResult.GroupName);
				using (IDbController controller = DatabaseFactory.CreateController(Settings, ConnectionString))
				{
					try
					{
						IDbDataParameter[] parameters = DbParamsHelper.CreateDeviceIdParams(controller, registrationResult.DeviceId);
						// If no status row exists, registrationStatus is null and reading
						// IsRegistered below throws, which the catch logs and rethrows.
						DeviceRegistrationStatus registrationStatus = controller.Select(_queryProvider.SelectDeviceRegistrationStatus,
							parameters,
							RegistrationResultConverter.DeviceRegistrationStatus);

						_logger.LogDebug($"UpdateDeviceRegistrationStatus(): Is device was registered before: {registrationStatus.IsRegistered}");

						// A device registered before gets the plain update query, while one never
						// registered gets the first-time query.
						string query = registrationStatus.IsRegistered ?
							_queryProvider.UpdateDeviceRegistrationStatus :
							_queryProvider.UpdateDeviceRegistrationStatusForTheFirstTime;
						IDbDataParameter[] updateParameters = DbParamsHelper.CreateDeviceRegistrationParams(controller, registrationResult);
						controller.ExecuteNonQuery(query, updateParameters);

						_logger.LogDebug("UpdateDeviceRegistrationStatus(): Registration status was successfully updated");
					}
					catch (Exception e)
					{
						_logger.LogError("UpdateDeviceRegistrationStatus(): Exception occurred during saving device registration result in DB: " + e);
						throw;
					}
				}
			}
			// Runs after either branch, on a separate controller, to store OperationStatus through
			// the registration error query. It is not reached if the success branch rethrew.
			using (IDbController controller = DatabaseFactory.CreateController(Settings, ConnectionString))
			{
				try
				{
					IDbDataParameter[] parameters = DbParamsHelper.DeviceRegistrationError(controller, registrationResult.DeviceId, registrationResult.OperationStatus);
					controller.ExecuteNonQuery(_queryProvider.UpdateDeviceRegistrationError, parameters);

					_logger.LogDebug("UpdateDeviceRegistrationStatus(): UpdateDeviceRegistrationError completed");
				}
				catch (Exception e)
				{
					_logger.LogError("UpdateDeviceRegistrationStatus(): Exception occurred during saving device registration result in DB: " + e);
					throw;
				}
			}
		}

		/// <inheritdoc />
		public RegisteredDevicesInTask GetDevicesRegisteredByTask(int taskId)
		{
			// TaskId is set before any query so that the object can be returned even when the
			// queries fail; in that case the counts keep whatever values they had before the
			// failure instead of the error being raised.
			RegisteredDevicesInTask registeredDevices = new RegisteredDevicesInTask { TaskId = taskId };
			using (IDbController controller = DatabaseFactory.CreateController(Settings, ConnectionString))
			{
				try
				{
					// The same "taskId" parameter array serves both the newly registered count
					// query and the previously registered scalar query.
					IDbDataParameter[] parameters = { controller.CreateParameter("taskId", taskId) };
					(int registeredDevicesCounts, int newlyRegisteredDevicesCounts) =
						controller.Select(_queryProvider.SelectNewlyRegisteredDevicesByTask,
							parameters,
							RegistrationResultConverter.RegisteredDevices);

					registeredDevices.Registered = registeredDevicesCounts;
					registeredDevices.NewlyRegistered = newlyRegisteredDevicesCounts;
					// Convert.ToInt32 turns a null scalar into 0; a value it cannot convert throws
					// and is caught below.
					registeredDevices.PreviouslyRegistered = Convert.ToInt32(controller.ExecuteScalar(_queryProvider.SelectPreviouslyRegisteredDevices, parameters));
				}
				catch (Exception e)
				{
					_logger.LogError($"GetDevicesRegisteredByTask(): Task ID = {taskId}. Exception occurred: {e}");
				}
			}

			return registeredDevices;
		}

		/// <inheritdoc />
		public DeviceRegistrationInfo GetDeviceRegistrationInfo(string deviceId)
		{
			using (IDbController controller = DatabaseFactory.CreateController(Settings, ConnectionString))
			{
				try
				{
					IDbDataParameter[] parameters = DbParamsHelper.CreateDeviceIdParams(controller, deviceId);
					DeviceRegistrationInfo registrationInfo = controller.Select(_queryProvider.SelectDeviceRegistationInfo,
						parameters,
						RegistrationResultConverter.DeviceRegistrationInfo);

					if (registrationInfo == null)
					{
						_logger.LogDebug("GetDeviceRegistrationInfo(): Device " + LogProtector.Hash(deviceId) + " is not registered to any group");
						return null;
					}

					_logger.LogDebug("GetDeviceRegistrationInfo(): Device " + LogProtector.Hash(deviceId) + " is registered to " + registrationInfo.GroupName);
					return registrationInfo;
				}
				catch (Exception e)
				{
					_logger.LogError("GetDeviceRegistrationInfo(): Exception occurred during getting registration info for device " + LogProtector.Hash(deviceId) + " from DB: " + e);
					throw;
				}
			}
		}

		/// <summary>
		/// Static, so one lock is shared by every instance in the process. It serialises the
		/// count-then-mark sequence so two concurrent calls in this process cannot both claim the
		/// last free slot; it does not coordinate separate processes.
		/// </summary>
		private static object _registrationPermissionLockObject = new object();

		/// <inheritdoc />
		public DeviceRegistrationPermission GetPermissionToStartDeviceRegistration(string deviceId)
		{
			// The status lookup happens outside the lock, and its exceptions propagate because
			// GetDeviceRegistrationStatus rethrows. A null status means the device row is missing.
			bool? isDeviceRegistered = GetDeviceRegistrationStatus(deviceId)?.IsRegistered;
			if (!isDeviceRegistered.HasValue)
			{
				_logger.LogDebug("GetPermissionToStartDeviceRegistration(): Can't find device " + LogProtector.Hash(deviceId));
				return DeviceRegistrationPermission.DeviceNotFound;
			}
			// An already registered device is allowed straight away without touching the limit
			// counters or setting a mark.
			if (isDeviceRegistered.Value)
			{
				_logger.LogDebug("GetPermissionToStartDeviceRegistration(): Device " + LogProtector.Hash(deviceId) + " is already registered. No need to check limit: it can be re-registered");
				return DeviceRegistrationPermission.Allowed;
			}

			lock (_registrationPermissionLockObject)
			{
				using (IDbController controller = DatabaseFactory.CreateController(Settings, ConnectionString))
				{
					try
					{
						// The count query is parameterised by time bounds from
						// CreateValidRegistrationTimeBoundParams, and it returns the registered
						// count and the under-registration count as a pair.
						IDbDataParameter[] validRegistrationTimeBoundParams = DbParamsHelper.CreateValidRegistrationTimeBoundParams(controller);
						(int registeredDevicesCount, int underRegistrationDevicesCount) = controller.Select(
							_queryProvider.SelectCountOfRegisteredAndUnderRegistrationDevices,
							validRegistrationTimeBoundParams,
							RegistrationResultConverter.RegisteredDevicesCounts);

						_logger.LogDebug($"GetPermissionToStartDeviceRegistration(): Current device {LogProtector.Hash(deviceId)}. Registered devices = {registeredDevicesCount}. Devices under registration = {underRegistrationDevicesCount}");

						// For example, 10000 registered devices gives OverLimit. With 9990
						// registered and 10 under registration the sum is 10000, which gives
						// UnderRegistrationLimit. With 9990 and 9 the sum is 9999, so the device
						// is marked.
						if (registeredDevicesCount > 9999)
						{
							return DeviceRegistrationPermission.OverLimit;
						}

						if (registeredDevicesCount + underRegistrationDevicesCount > 9999)
						{
							return DeviceRegistrationPermission.UnderRegistrationLimit;
						}

						IDbDataParameter[] markDeviceUnderRegistrationParams = DbParamsHelper.CreateMarkDeviceUnderRegistrationParams(controller, deviceId);
						// The mark counts toward the under-registration total for later callers.
						// Exactly one affected row means success; any other count falls through to
						// Unexpected.
						int affectedRows = controller.ExecuteNonQuery(_queryProvider.MarkDeviceUnderRegistration, markDeviceUnderRegistrationParams);

						if (affectedRows == 1)
						{
							_logger.LogDebug("GetPermissionToStartDeviceRegistration(): Device " + LogProtector.Hash(deviceId) + " is marked as under registration");
							return DeviceRegistrationPermission.Allowed;
						}
						_logger.LogWarning($"GetPermissionToStartDeviceRegistration(): Unable to mark device {LogProtector.Hash(deviceId)} as under registration. Affected rows = {affectedRows}");
					}
					catch (Exception e)
					{
						_logger.LogError("GetPermissionToStartDeviceRegistration(): Exception occurred: " + e);
					}
				}
			}
			
			// Reached when the mark did not affect exactly one row or when any exception occurred
			// inside the lock, because those exceptions are swallowed.
			return DeviceRegistrationPermission.Unexpected;
		}

		/// <inheritdoc />
		public RegistrationModeSettings GetDeviceAgentVersion(string deviceId)
		{
			using (IDbController controller = DatabaseFactory.CreateController(Settings, ConnectionString))
			{
				try
				{
					IDbDataParameter[] parameters = DbParamsHelper.CreateDeviceIdParams(controller, deviceId);
					RegistrationModeSettings registrationModeSettings = controller.Select(_queryProvider.SelectDeviceAgentVersion,
						parameters,
						RegistrationResultConverter.DeviceAgentVersion);

					// A null settings object makes this log line throw, and the catch logs and
					// rethrows that exception. Unlike the other methods, the catch passes the
					// exception to the logger as a separate argument instead of concatenating it.
					_logger.LogDebug($"GetDeviceAgentVersion(): Device {LogProtector.Hash(deviceId)} has agent with version {registrationModeSettings.DeviceAgentVersionSupport.ToString()}, IsDeviceSupportsMonitorRegistration={registrationModeSettings.IsDeviceSupportsMonitorRegistration}");
					return registrationModeSettings;
				}
				catch (Exception e)
				{
					_logger.LogError(e, "GetDeviceAgentVersion(): Exception occurred during getting agent version for device " + LogProtector.Hash(deviceId) + " from DB");
					throw;
				}
			}
		}

		/// <inheritdoc />
		public IEnumerable<DeviceAgentVersion> GetDevicesAgentVersions(IEnumerable<string> deviceIds)
		{
			IEnumerable<DeviceAgentVersion> registrationModeSettings;
			using (IDbController controller = DatabaseFactory.CreateController(Settings, ConnectionString))
			{
				// Uses the same split as GetRegistrationStatuses: below 200 ids each id becomes a
				// parameter, and from 200 on the helper builds the query text from the ids with
				// the "@deviceIds" placeholder. No try/catch, so errors propagate unlogged.
				if (deviceIds.Count() < 200)
				{
					IDbDataParameterForList dbParams = DbParamsHelper.GetDeviceIdsParameters(
						controller,
						deviceIds.ToArray(),
						_queryProvider.SelectDevicesAgentVersions);
					registrationModeSettings = controller.Select(dbParams.Query,
						dbParams.ParametersArray,
						RegistrationResultConverter.DevicesAgentVersions);
				}
				else
				{
					DataAccessUnlimitedHelper unlimitedHelper = new DataAccessUnlimitedHelper(controller);
					var sql = unlimitedHelper.GetUnlimitedQuery(deviceIds, _queryProvider.SelectDevicesAgentVersions, "@deviceIds");

					registrationModeSettings = controller.Select(
						sql,
						RegistrationResultConverter.DevicesAgentVersions);
				}
			}

			return registrationModeSettings;
		}
	}
}
