/*
 * Builds the parameter lists that bind values into the statements of GatewayQueries, creating each
 * parameter through the supplied IDbController. Parameter names are the placeholder names without
 * the leading @, and each builder pairs with particular queries, for example TaskIdDbParams with
 * the task-keyed selects. AppendObjectArray works differently: it rewrites query text, expanding
 * an array into a comma-separated literal list in place of a token such as DeviceIdsDbField.
 */
using System;
using System.Collections.Generic;
using System.Data;
using OBROVIK.DataAccess.DbController.Controller;
using SyreVo.Utility.DomainModel.Gateway;
using OBROVIK.Utility.DomainModel.AuditLog;
using Newtonsoft.Json;
using SyreVo.Utility.DomainModel.GWSetup;

namespace SyreVo.DataAccess.Data.Gateway.Helper
{
    public class DbParamGatewayHelper
    {
        internal const string DeviceIdsDbField = "@deviceIds";
        /// <summary>
        /// Maps a CreateGateway to the parameters of _createGateway. The two mode enums are cast to
        /// int for storage. Registration and restart times both come from separate DateTime.UtcNow
        /// calls, so they can differ by a few ticks.
        /// </summary>
        internal static List<IDbDataParameter> CreateAgentDBParams(IDbController dbController, CreateGateway agent)
        {
            var dbParams = new List<IDbDataParameter>
            {
                dbController.CreateParameter("agentId", agent.AgentId),
                dbController.CreateParameter("deviceRestURL", agent.DeviceRestURL),
                dbController.CreateParameter("userName", agent.UserName),
                dbController.CreateParameter("password", agent.Password),
                dbController.CreateParameter("accessCode", agent.AccessCode),
                dbController.CreateParameter("description", agent.Description),
                dbController.CreateParameter("connectionMode", (int)agent.ConnectionMode),
                dbController.CreateParameter("deviceRegistrationMode", (int)agent.DeviceRegistraionMode),
                dbController.CreateParameter("accessToken", agent.AccessToken),
                dbController.CreateParameter("refreshToken", agent.RefreshToken),
                dbController.CreateParameter("registrationMode", agent.RegistrationMode),
                dbController.CreateParameter("autoDeviceRegistration", agent.AutoDeviceRegistrationEnabled),
                dbController.CreateParameter("registrationTime", DateTime.UtcNow),
                dbController.CreateParameter("restartTime", DateTime.UtcNow)
            };

            return dbParams;
        }
      
        /// <summary>
        /// Parameters for _createGatewayConnectionInfo. connection.Proxy is dereferenced for four
        /// values, so a null Proxy throws NullReferenceException.
        /// </summary>
        internal static List<IDbDataParameter> CreateGWConnectionParams(IDbController dbController, ConnectionModel connection)
        {
            var dbParams = new List<IDbDataParameter>
            {
                dbController.CreateParameter("connectionType", connection.Type),
                dbController.CreateParameter("host_Name", connection.Proxy.Host),
                dbController.CreateParameter("user_name", connection.Proxy.UserName),
                dbController.CreateParameter("password", connection.Proxy.Password),
                dbController.CreateParameter("port", connection.Proxy.Port),
                dbController.CreateParameter("singlePointCommunication", connection.SinglePointCommunication)
            };

            return dbParams;
        }

        internal static IDbDataParameter[] AgentPropertyIdParam(IDbController dbController, string agentPropertyId)
        {
            var dbParam = new[]
            {
                dbController.CreateParameter("Id", agentPropertyId)
            };

            return dbParam;
        }
        internal static IDbDataParameter[] DateDbParams(IDbController dbController, DateTime timeStamp)
        {
            var dbParam = new[]
            {
                    dbController.CreateParameter("dateParam", timeStamp )
            };

            return dbParam;
        }
        internal static IDbDataParameter[] UpdateAuditLogSettingsParams(IDbController dbController,
            AuditLogSettings auditLogSettings)
        {
            var dbParam = new[]
            {
                dbController.CreateParameter("storagePeriod",
                    auditLogSettings.StoragePeriod),
                dbController.CreateParameter("exportLog",
                    auditLogSettings.ExportLogBeforeCleanUp),
                dbController.CreateParameter("errorNotification",
                    auditLogSettings.AuditErrorNotification),
                 dbController.CreateParameter("reportNotification",
                 auditLogSettings.ReportNotification)
            };
            return dbParam;
        }
        /// <summary>
        /// Rewrites query text instead of binding: every occurrence of arrayType is replaced by the
        /// array's values. Only exact int[] or string[] arrays are accepted; any other T throws
        /// NotSupportedException, and a null array throws on GetType. Ints are written bare, and
        /// strings are wrapped in single quotes with embedded quotes doubled. Example: {3,7}
        /// becomes 3,7 and {"a","o'k"} becomes 'a','o''k'.
        /// </summary>
        internal static string AppendObjectArray<T>(string query, string arrayType, T[] objectIdsToAppend)
        {
            var typeOfData = objectIdsToAppend.GetType();
            if (typeOfData != typeof(int[]) && typeOfData != typeof(string[]))
            {
                throw new NotSupportedException("This object array type is not supported");
            }
            var objectIdsToAppendString = string.Empty;

            // Ints get a leading comma and strings a trailing one, so the step below strips the
            // first or the last character to match.
            foreach (var objectId in objectIdsToAppend)
            {
                objectIdsToAppendString +=
                    typeOfData == typeof(int[]) ? ("," + objectId) : ("'" + Convert.ToString(objectId).Replace("'", "''") + "'" + ",");
            }
            // An empty array leaves an empty string, which then replaces the token.
            objectIdsToAppendString = objectIdsToAppendString.Length == 0
                ? objectIdsToAppendString
                : typeOfData == typeof(int[])
                ? objectIdsToAppendString.Substring(1, objectIdsToAppendString.Length - 1)
                : objectIdsToAppendString.Substring(0, objectIdsToAppendString.Length - 1);

            query = query.Replace(arrayType, objectIdsToAppendString);

            return query;
        }
        internal static IDbDataParameter[] TaskIdDbParams(IDbController dbController, int taskId)
        {
            var dbParam = new[]
            {
                    dbController.CreateParameter("taskId", taskId )
            };

            return dbParam;
        }
        /// <summary>
        /// The enum is cast to int for the TempOperations.operation_type comparison in
        /// _getLastCounterConsumableTask and _getSkippedTasks.
        /// </summary>
        internal static IDbDataParameter[] OperationTypeParams(IDbController dbController, OBROVIK.Utility.DomainModel.Service.OperationType operationType)
        {
            var dbParam = new[]
            {
                dbController.CreateParameter("operationType",
                    (int)operationType)
            };

            return dbParam;
        }
        /// <summary>
        /// Binds operationType as OperationTypeParams does, plus currUTCTime set to the current UTC
        /// time.
        /// </summary>
        internal static List<IDbDataParameter> SkippedTaskParams(IDbController dbController, OBROVIK.Utility.DomainModel.Service.OperationType operationType)
        {
            var dbParam = new List<IDbDataParameter>()
            {
                dbController.CreateParameter("operationType",
                    (int)operationType),
                dbController.CreateParameter("currUTCTime",
                    DateTime.UtcNow)
            };

            return dbParam;
        }
    }
}
