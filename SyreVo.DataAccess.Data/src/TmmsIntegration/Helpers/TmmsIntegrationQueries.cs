/*
 * Holds the SQL for tracking device posts. It covers single-column and combined updates of the
 * DeviceBaseInfo result flags with their timestamps, a read of those flags, and the latest post
 * operation per device and type from TempOperations. It also has device filters on a polling count
 * of exactly 1. Queries containing @deviceIds expect that placeholder to be expanded into an id
 * list before execution.
 */
namespace SyreVo.DataAccess.Data.TmmsIntegration.Helpers
{
    internal class TmmsIntegrationQueries
    {
        /// <summary>
        /// Each single update sets one result flag and its matching time column, and leaves the
        /// other two flags untouched.
        /// </summary>
        internal const string UpdateAlertResult = @"
                UPDATE 
                    ""DeviceBaseInfo"" 
                SET 
                    ""post_alerts_result"" = @post_alerts_result,  
                    ""post_alerts_result_time"" = @current_time
                WHERE 
                    ""device_id""=@device_id";

        internal const string UpdateCounterResult = @"
                UPDATE 
                    ""DeviceBaseInfo"" 
                SET 
                    ""post_counter_result"" = @post_counter_result,  
                    ""post_counter_result_time"" = @current_time
                WHERE 
                    ""device_id""=@device_id";

        internal const string UpdateConsumableResult = @"
                UPDATE 
                    ""DeviceBaseInfo"" 
                SET 
                    ""post_consumable_result"" = @post_consumable_result,  
                    ""post_consumable_result_time"" = @current_time
                WHERE 
                    ""device_id""=@device_id";

        internal const string UpdateResult = @"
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
                    ""device_id""=@device_id";

        /// <summary>
        /// A device id with no DeviceBaseInfo row yields no row, so the output can hold fewer
        /// entries than the input list.
        /// </summary>
        internal const string SelectResult = @"
                SELECT ""device_id""
                        ,""post_alerts_result""
                        ,""post_counter_result""
                        ,""post_consumable_result""
                FROM ""DeviceBaseInfo"" 
                WHERE 
                    ""device_id"" IN (@deviceIds)";

        /// <summary>
        /// The inner query keeps, for each target and operation type among the three post codes,
        /// only the highest operation_id. The LEFT JOIN then brings back that row's status and
        /// status info. Example: a device with alert operations 7 and 9 yields one row, taken from
        /// operation 9. Devices with no matching operation produce no row.
        /// </summary>
        internal const string SelectPostTaskResult = @"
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
                    ON ""lastPost"".""operation_id"" = ""op"".""operation_id""";

        /// <summary>
        /// Selects only devices whose counter polling count equals exactly 1. The two queries below
        /// apply the same test to the consumable and alert counts.
        /// </summary>
        internal const string SelectDeviceIdsFirstPolledCounters = @"
                SELECT ""device_id""
                FROM ""Device""
                WHERE ""gw_counter_polling_count"" = 1 AND
                    ""device_id"" IN (@deviceIds)";
        internal const string SelectDeviceIdsFirstPolledConsumables = @"
                SELECT ""device_id""
                FROM ""Device""
                WHERE ""gw_consumable_polling_count"" = 1 AND
                    ""device_id"" IN (@deviceIds)";
        internal const string SelectDeviceIdsFirstPolledAlerts = @"
                SELECT ""device_id""
                FROM ""Device""
                WHERE ""gw_alert_polling_count"" = 1 AND
                    ""device_id"" IN (@deviceIds)";
    }
}
