/*
 * Turns result rows into lists for the device post tracking: stored post results per device, the
 * latest post operation per device and type, and plain device ids. Each method reads the whole
 * reader into a new list before returning, so an empty result gives an empty list. Columns are
 * looked up by name, so the SELECT lists used with these methods must keep these column names.
 */
using OBROVIK.DataAccess.DbController.Extensions;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using SyreVo.Utility.DomainModel.Device;
using System.Collections.Generic;
using System.Data;

namespace SyreVo.DataAccess.Data.TmmsIntegration.Helpers
{
    internal class TmmsIntegrationConverter
    {
        internal static IEnumerable<PostResult> GetPostResult(IDataReader dataReader)
        {
            var result = new List<PostResult>();
            while (dataReader.Read())
            {
                // The three result flags are read with the nullable extension, so a column with no
                // stored value can come back as null rather than false.
                var item = new PostResult
                {
                    DeviceId = dataReader.GetString(dataReader.GetOrdinal("device_id")),
                    PostAlertsResult = dataReader.GetBooleanNullable("post_alerts_result"),
                    PostCountersResult = dataReader.GetBooleanNullable("post_counter_result"),
                    PostConsumablesResult = dataReader.GetBooleanNullable("post_consumable_result")
                };
                result.Add(item);
            }
            return result;
        }

        internal static IEnumerable<PostTaskResult> GetPostTaskResult(IDataReader dataReader)
        {
            var result = new List<PostTaskResult>();
            while (dataReader.Read())
            {
                // The device id here comes from the target column of TempOperations. The GetEnum
                // extension converts the three columns into their enum types.
                var item = new PostTaskResult
                {
                    DeviceId = dataReader.GetString(dataReader.GetOrdinal("target")),
                    OperationType = dataReader.GetEnum<OperationType>("operation_type"),
                    OperationStatus = dataReader.GetEnum<OperationStatus>("operation_status_id"),
                    OperationStatusInfo = dataReader.GetEnum<OperationStatusInfo>("operation_status_info")
                };
                result.Add(item);
            }
            return result;
        }

        internal static IEnumerable<string> GetDeviceIds(IDataReader dataReader)
        {
            var result = new List<string>();
            while (dataReader.Read())
            {
                // Collects only the device_id column; queries used with this method must select a
                // column of that name.
                var deviceId = dataReader.GetString(dataReader.GetOrdinal("device_id"));
                result.Add(deviceId);
            }
            return result;
        }
    }
}
