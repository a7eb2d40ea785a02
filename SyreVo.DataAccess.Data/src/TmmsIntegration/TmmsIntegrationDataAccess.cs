/*
 * Records and reads the outcome of posting alerts, counters and consumables per device. Update
 * methods write one or all three result flags to DeviceBaseInfo, each with a UTC timestamp. Read
 * methods take an id array and choose a path by size. Fewer than 200 ids run as a parameterised IN
 * query; larger arrays run a query string built by DataAccessUnlimitedHelper. Every method opens
 * and disposes its own controller. The SQL is written inline, with the same text as the
 * TmmsIntegrationQueries constants.
 */
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Extensions;
using OBROVIK.DataAccess.DbController.Models;
using OBROVIK.DataAccess.Data.Helpers;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.TmmsIntegration.Helpers;
using SyreVo.Utility.DomainModel.Device;
using System.Collections.Generic;
using System.Linq;
using SyreVo.Utility.DomainModel.Settings;

namespace SyreVo.DataAccess.Data.TmmsIntegration
{
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(ITmmsIntegrationDataAccess))]
    public class TmmsIntegrationDataAccess : BaseDataAccess, ITmmsIntegrationDataAccess
    {
        /// <summary>
        /// Sets only the alerts flag and its time. An unknown device id matches no row, so nothing
        /// changes.
        /// </summary>
        public void UpdatePostAlertResult(string deviceId, bool result)
        {
            using (var dbController = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = TmmsIntegrationParamsHelper.GetParamsForAlerts(dbController, deviceId, result);

                dbController.ExecuteNonQuery(@"
                UPDATE 
                    ""DeviceBaseInfo"" 
                SET 
                    ""post_alerts_result"" = @post_alerts_result,  
                    ""post_alerts_result_time"" = @current_time
                WHERE 
                    ""device_id""=@device_id",
                    parameters);
            }
        }

        /// <summary>
        /// Sets only the consumables flag and its time, in the same way as the alerts update.
        /// </summary>
        public void UpdatePostConsumableResult(string deviceId, bool result)
        {
            using (var dbController = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = TmmsIntegrationParamsHelper.GetParamsForConsumable(dbController, deviceId, result);

                dbController.ExecuteNonQuery(@"
                UPDATE 
                    ""DeviceBaseInfo"" 
                SET 
                    ""post_consumable_result"" = @post_consumable_result,  
                    ""post_consumable_result_time"" = @current_time
                WHERE 
                    ""device_id""=@device_id",
                    parameters);
            }
        }

        /// <summary>
        /// Sets only the counters flag and its time, using the three-argument counters parameter
        /// overload.
        /// </summary>
        public void UpdatePostCountersResult(string deviceId, bool result)
        {
            using (var dbController = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = TmmsIntegrationParamsHelper.GetParamsForCounters(dbController, deviceId, result);

                dbController.ExecuteNonQuery(@"
                UPDATE 
                    ""DeviceBaseInfo"" 
                SET 
                    ""post_counter_result"" = @post_counter_result,  
                    ""post_counter_result_time"" = @current_time
                WHERE 
                    ""device_id""=@device_id",
                    parameters);
            }
        }

        /// <summary>
        /// Writes all three flags in one statement, so the three time columns receive the same
        /// value. Its parameters come from the five-argument counters overload, which carries all
        /// three flags.
        /// </summary>
        public void UpdatePostResult(string deviceId, bool isAlertSuccess, bool isCountersSuccess, bool isCounsumablesSuccess)
        {
            using (var dbController = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = TmmsIntegrationParamsHelper.GetParamsForCounters(dbController, deviceId, isAlertSuccess, isCountersSuccess, isCounsumablesSuccess);

                dbController.ExecuteNonQuery(@"
                UPDATE 
                    ""DeviceBaseInfo"" 
                SET 
                    ""post_alerts_result"" = @post_alerts_result,  
                    ""post_alerts_result_time"" = @current_time,
                    ""post_counter_result"" = @post_counter_result,  
                    ""post_counter_result_time"" = @current_time,
                    ""post_consumable_result"" = @post_consumable_result,  
                    ""post_consumable_result_time"" = @current_time
                WHERE 
                    ""device_id""=@device_id",
                    parameters);
            }
        }

        /// <summary>
        /// Reads the stored flags for the given ids. deviceIds must not be null, because its Length
        /// is read first. Ids without a DeviceBaseInfo row produce no item.
        /// </summary>
        public IEnumerable<PostResult> GetPostResult(string[] deviceIds)
        {
            using (var dbController = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // The 200 threshold chooses the path. For example, 199 ids use the list parameters
                // from GetDeviceIdsParameters, while 200 or more use the string from
                // DataAccessUnlimitedHelper.
                if (deviceIds.Length < 200)
                {
                    IDbDataParameterForList parameters = TmmsIntegrationParamsHelper.GetDeviceIdsParameters(dbController, deviceIds, @"
                SELECT ""device_id""
                        ,""post_alerts_result""
                        ,""post_counter_result""
                        ,""post_consumable_result""
                FROM ""DeviceBaseInfo"" 
                WHERE 
                    ""device_id"" IN (@deviceIds)");
                    // The adapted query from the parameter object is run, since it carries the
                    // list placeholders for the ids.
                    return dbController.Select(parameters.Query, parameters.ParametersArray, TmmsIntegrationConverter.GetPostResult);
                }
                else
                {
                    var @string = new DataAccessUnlimitedHelper(dbController).GetUnlimitedQuery<string>(deviceIds, @"
                SELECT ""device_id""
                        ,""post_alerts_result""
                        ,""post_counter_result""
                        ,""post_consumable_result""
                FROM ""DeviceBaseInfo"" 
                WHERE 
                    ""device_id"" IN (@deviceIds)", "@deviceIds");
                    // This Select overload takes no parameters, so the generated string has to
                    // carry the ids itself.
                    return dbController.Select(@string, TmmsIntegrationConverter.GetPostResult);
                }
            }
        }

        /// <summary>
        /// Returns, per device and post operation type, the status of the highest-numbered
        /// TempOperations row. Types with no operation for a device are absent from the result.
        /// </summary>
        public IEnumerable<PostTaskResult> GetPostTaskResult(string[] deviceIds)
        {
            using (var dbController = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // The operation type codes are built before the branch because both paths need
                // them: the query filters on them as well as on the ids.
                var parameters = TmmsIntegrationParamsHelper.GetPostTaskParameters(dbController);
                if (deviceIds.Length < 200)
                {
                    var deviceParameters = TmmsIntegrationParamsHelper.GetDeviceIdsParameters(dbController, deviceIds, @"
                SELECT 	""lastPost"".""target""
                		,""lastPost"".""operation_type""
                		,""op"".""operation_status_id""
                		,""op"".""operation_status_info"" 
                FROM 
                		(SELECT ""op"".""target"", ""op"".""operation_type"", MAX(""op"".""operation_id"") AS ""operation_id""
                			FROM ""TempOperations"" AS ""op""
                			WHERE ""op"".""operation_type"" IN (@post_alerts_operation, @post_counter_operation, @post_consumable_operation)
                					AND ""op"".""target"" IN (@deviceIds)
                			GROUP BY ""op"".""target"", ""operation_type""
                		) AS ""lastPost""
                LEFT JOIN ""TempOperations"" AS ""op""
                    ON ""lastPost"".""operation_id"" = ""op"".""operation_id""");
                    // The id list parameters and the three operation type parameters are merged
                    // into one array for the single Select call.
                    var parametersArray = deviceParameters.ParametersArray.Union(parameters);
                    return dbController.Select(deviceParameters.Query, parametersArray.ToArray(), TmmsIntegrationConverter.GetPostTaskResult);
                }
                else
                {
                    var @string = new DataAccessUnlimitedHelper(dbController).GetUnlimitedQuery<string>(deviceIds, @"
                SELECT 	""lastPost"".""target""
                		,""lastPost"".""operation_type""
                		,""op"".""operation_status_id""
                		,""op"".""operation_status_info"" 
                FROM 
                		(SELECT ""op"".""target"", ""op"".""operation_type"", MAX(""op"".""operation_id"") AS ""operation_id""
                			FROM ""TempOperations"" AS ""op""
                			WHERE ""op"".""operation_type"" IN (@post_alerts_operation, @post_counter_operation, @post_consumable_operation)
                					AND ""op"".""target"" IN (@deviceIds)
                			GROUP BY ""op"".""target"", ""operation_type""
                		) AS ""lastPost""
                LEFT JOIN ""TempOperations"" AS ""op""
                    ON ""lastPost"".""operation_id"" = ""op"".""operation_id""", "@deviceIds");
                    // Only the operation type parameters are bound here; the ids travel inside the
                    // generated query string.
                    return dbController.Select(@string, parameters, TmmsIntegrationConverter.GetPostTaskResult);
                }
            }
        }

        /// <summary>
        /// Returns the subset of the given ids whose polling count for the chosen post type is
        /// exactly 1. Any other operation type returns an empty list without running a query.
        /// </summary>
        public IEnumerable<string> GetFirstPolledDevices(string[] deviceIds, OperationType opType)
        {
            using (var dbController = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                if (deviceIds.Length < 200)
                {
                    IDbDataParameterForList parameters;
                    // The switch picks the polling count column for counters, consumables or
                    // alerts. Each case builds the same kind of id list parameters over a
                    // different query.
                    switch (opType)
                    {
                        case OperationType.PostCounters:
                            parameters = TmmsIntegrationParamsHelper.GetDeviceIdsParameters(dbController, deviceIds, @"
                SELECT ""device_id""
                FROM ""Device""
                WHERE ""gw_counter_polling_count"" = 1 AND
                    ""device_id"" IN (@deviceIds)");
                            break;
                        case OperationType.PostConsumables:
                            parameters = TmmsIntegrationParamsHelper.GetDeviceIdsParameters(dbController, deviceIds, @"
                SELECT ""device_id""
                FROM ""Device""
                WHERE ""gw_consumable_polling_count"" = 1 AND
                    ""device_id"" IN (@deviceIds)");
                            break;
                        case OperationType.PostAlerts:
                            parameters = TmmsIntegrationParamsHelper.GetDeviceIdsParameters(dbController, deviceIds, @"
                SELECT ""device_id""
                FROM ""Device""
                WHERE ""gw_alert_polling_count"" = 1 AND
                    ""device_id"" IN (@deviceIds)");
                            break;
                        default:
                            // Unsupported operation types return before any query runs, so the
                            // assignment of parameters is never needed on this path.
                            return new List<string>();

                    }
                    return dbController.Select(parameters.Query, parameters.ParametersArray, TmmsIntegrationConverter.GetDeviceIds);
                }
                else
                {
                    string @string;
                    // Same choice of column as the list branch, but the query text comes from
                    // DataAccessUnlimitedHelper, which replaces the @deviceIds placeholder.
                    switch (opType)
                        {
                            case OperationType.PostCounters:
                                @string = new DataAccessUnlimitedHelper(dbController).GetUnlimitedQuery<string>(deviceIds, @"
                SELECT ""device_id""
                FROM ""Device""
                WHERE ""gw_counter_polling_count"" = 1 AND
                    ""device_id"" IN (@deviceIds)", "@deviceIds");
                                break;
                            case OperationType.PostConsumables:
                                @string = new DataAccessUnlimitedHelper(dbController).GetUnlimitedQuery<string>(deviceIds, @"
                SELECT ""device_id""
                FROM ""Device""
                WHERE ""gw_consumable_polling_count"" = 1 AND
                    ""device_id"" IN (@deviceIds)", "@deviceIds");
                                break;
                            case OperationType.PostAlerts:
                                @string = new DataAccessUnlimitedHelper(dbController).GetUnlimitedQuery<string>(deviceIds, @"
                SELECT ""device_id""
                FROM ""Device""
                WHERE ""gw_alert_polling_count"" = 1 AND
                    ""device_id"" IN (@deviceIds)", "@deviceIds");
                                break;
                            default:
                                return new List<string>();

                        }
                        // Runs without a parameter array because the generated string already
                        // contains the ids.
                        return dbController.Select(@string, TmmsIntegrationConverter.GetDeviceIds);
                }
            }
        }
    }
}
