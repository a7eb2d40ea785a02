using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Service;
using SyreVo.Utility.DomainModel.Device;

namespace SyreVo.DataAccess.Data.Abstract
{
    /// <summary>
    /// Data access layer of Integration services
    /// </summary>
    public interface ITmmsIntegrationDataAccess
    {
        /// <summary>
        /// Updates the poll alert result for given device.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="result">if set to <c>true</c> the sending of alert to TMMS is successful.</param>
        void UpdatePostAlertResult(string deviceId, bool result);

        /// <summary>
        /// Updates the poll counters result for given device id.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="result">if set to <c>true</c> the sending of counters to TMMS is successful.</param>
        void UpdatePostCountersResult(string deviceId, bool result);

        /// <summary>
        /// Updates the poll consumables result for given device id.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="result">if set to <c>true</c> the sending of consumables to TMMS is successful.</param>
        void UpdatePostConsumableResult(string deviceId, bool result);


        /// <summary>
        /// Updates the post task result.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="isAlertSuccess">if set to <c>true</c> to alert is sent successfully to TMMS.</param>
        /// <param name="isCountersSuccess">if set to <c>true</c> the counters sending to TMMS is successful.</param>
        /// <param name="isCounsumablesSuccess">if set to <c>true</c> the polled consumables sending to TMMS is successful.</param>
        void UpdatePostResult(string deviceId, bool isAlertSuccess, bool isCountersSuccess, bool isCounsumablesSuccess);


        /// <summary>
        /// Gets the post result.
        /// </summary>
        /// <param name="deviceIds">The devices.</param>
        IEnumerable<PostResult> GetPostResult(string[] deviceIds);


        /// <summary>
        /// Gets the post task result.
        /// </summary>
        /// <param name="deviceIds">The devices.</param>
        IEnumerable<PostTaskResult> GetPostTaskResult(string[] deviceIds);

        /// <summary>
        /// Selects the devices which have not been polled either counter or consumable after restart
        /// </summary>
        IEnumerable<string> GetFirstPolledDevices(string [] deviceIds, OperationType opType);
    }
}
