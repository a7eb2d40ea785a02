/*
 * Builds the named parameter arrays for the device post-result updates, and the device id lists
 * for IN queries. current_time is taken from DateTime.UtcNow when the array is built, so all time
 * columns set by one statement share one timestamp. The list helper defers to the inherited
 * CreateListParams, which adapts a given query and its parameters to an id array for the
 * @deviceIds placeholder.
 */
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.DataAccess.DbController.Models;
using System.Data;

namespace SyreVo.DataAccess.Data.TmmsIntegration.Helpers
{
    internal class TmmsIntegrationParamsHelper : BaseDbParamsHelper
    {
        internal static IDbDataParameter[] GetParamsForAlerts(IDbController dbController, string deviceId, bool result)
        {
            return new IDbDataParameter[] {
                dbController.CreateParameter("device_id", deviceId),
                dbController.CreateParameter("post_alerts_result", result),
                dbController.CreateParameter("current_time", System.DateTime.UtcNow)
                };
        }

        internal static IDbDataParameter[] GetParamsForCounters(IDbController dbController, string deviceId, bool result)
        {
            return new IDbDataParameter[] {
                dbController.CreateParameter("device_id", deviceId),
                dbController.CreateParameter("post_counter_result", result),
                dbController.CreateParameter("current_time", System.DateTime.UtcNow)
                };
        }

        internal static IDbDataParameter[] GetParamsForConsumable(IDbController dbController, string deviceId, bool result)
        {
            return new IDbDataParameter[] {
                dbController.CreateParameter("device_id", deviceId),
                dbController.CreateParameter("post_consumable_result", result),
                dbController.CreateParameter("current_time", System.DateTime.UtcNow)
                };
        }

        /// <summary>
        /// Overload of the counters method that takes all three flags. It serves the statement that
        /// sets the alerts, counters and consumables results at once, with a single current_time.
        /// </summary>
        internal static IDbDataParameter[] GetParamsForCounters(IDbController dbController, string deviceId, bool isAlertSuccess, bool isCountersSuccess, bool isCounsumablesSuccess)
        {
            return new IDbDataParameter[] {
                dbController.CreateParameter("device_id", deviceId),
                dbController.CreateParameter("post_alerts_result", isAlertSuccess),
                dbController.CreateParameter("post_counter_result", isCountersSuccess),
                dbController.CreateParameter("post_consumable_result", isCounsumablesSuccess),
                dbController.CreateParameter("current_time", System.DateTime.UtcNow)
                };
        }

        /// <summary>
        /// Callers run the returned Query together with its ParametersArray, not the query text
        /// they passed in.
        /// </summary>
        internal static IDbDataParameterForList GetDeviceIdsParameters(IDbController dbController, string[] deviceIds, string query)
        {
            return CreateListParams(dbController, deviceIds, "@deviceIds", query);
        }

        /// <summary>
        /// Supplies the operation type codes 100, 101 and 102 under the alerts, counter and
        /// consumable operation parameter names. The post task query filters TempOperations on
        /// these codes.
        /// </summary>
        internal static IDbDataParameter[] GetPostTaskParameters(IDbController dbController)
        {
            return new IDbDataParameter[] {
                dbController.CreateParameter("post_alerts_operation", 100),
                dbController.CreateParameter("post_counter_operation", 101),
                dbController.CreateParameter("post_consumable_operation", 102)
                };
        }
    }
}
