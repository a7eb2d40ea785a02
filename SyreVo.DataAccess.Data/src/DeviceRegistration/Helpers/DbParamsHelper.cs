/*
 * Builds the parameter arrays that go with the queries in DeviceRegistrationQueries, each created
 * through the supplied IDbController with names matching the query placeholders. Time-based values
 * use DateTime.UtcNow at the moment the helper is called, so registration dates, attempt marks and
 * the validity bound are all in UTC.
 */
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.DataAccess.DbController.Models;
using System;
using System.Data;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace SyreVo.DataAccess.Data.DeviceRegistration.Helpers
{
	public class DbParamsHelper : BaseDbParamsHelper
	{
		internal static IDbDataParameter[] CreateDeviceIdParams(IDbController dbController, string deviceId) =>
			new[]
			{
				dbController.CreateParameter("device_id", deviceId)
			};

		internal static IDbDataParameter[] CreateAuthenticationTokensParams(IDbController dbController, string deviceId, AuthenticationTokens authenticationTokens) =>
			new[]
			{
				dbController.CreateParameter("device_id", deviceId),
				dbController.CreateParameter("access_token", authenticationTokens.AccessToken),
				dbController.CreateParameter("refresh_token", authenticationTokens.RefreshToken),
			};

		/// <summary>
		/// registered_to_dordalix is true only when the result is DORDALIXCentricDevice; any other
		/// result writes false while still saving the group name.
		/// </summary>
		internal static IDbDataParameter[] CreateDeviceRegistrationParams(IDbController dbController, DeviceRegistrationResult registrationResult) =>
			new[]
			{
				dbController.CreateParameter("device_id", registrationResult.DeviceId),
				dbController.CreateParameter("registration_date", DateTime.UtcNow),
				dbController.CreateParameter("registered_to_dordalix", registrationResult.Result == Utility.DomainModel.DeviceRegistration.Enums.RegistrationResult.DORDALIXCentricDevice),
				dbController.CreateParameter("group_name", registrationResult.GroupName),
			};

		internal static IDbDataParameterForList GetDeviceIdsParameters(IDbController dbController, string[] deviceIds, string query) =>
			CreateListParams(dbController, deviceIds, "@deviceIds", query);

		/// <summary>
		/// The bound is 30 minutes before now; SelectCountOfRegisteredAndUnderRegistrationDevices
		/// ignores attempts marked before it.
		/// </summary>
		internal static IDbDataParameter[] CreateValidRegistrationTimeBoundParams(IDbController dbController) =>
			new[]
			{
				dbController.CreateParameter("registration_time_valid_bound", DateTime.UtcNow.AddMinutes(-30)),
			};

		/// <summary>
		/// Stamps the attempt start with the current UTC time, which the 30-minute bound is later
		/// compared against.
		/// </summary>
		internal static IDbDataParameter[] CreateMarkDeviceUnderRegistrationParams(IDbController dbController, string deviceId) =>
			new[]
			{
				dbController.CreateParameter("device_id", deviceId),
				dbController.CreateParameter("registration_attempt_started_at", DateTime.UtcNow)
			};

		internal static IDbDataParameter[] DeviceRegistrationError(IDbController dbController, string deviceId, OperationStatusInfo? operationStatus) =>
			new[]
			{
				dbController.CreateParameter("device_id", deviceId),
				dbController.CreateParameter("registration_error", operationStatus)
			};
	}
}
