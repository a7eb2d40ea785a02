/*
 * Contract for a device's stored alerts, which DeviceWorkerService reads and then merges with the
 * polled alerts.
 */
using System;
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Device.Alerts;

namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>Current and completed alerts of a device.</summary>
    public interface IDeviceAlertDataAccess
    {
        IEnumerable<CurrentDeviceAlert> GetFullCurrentDeviceAlerts(string deviceId);

        /// <summary>
        /// Gets both the newly current alerts and those moved to completed, in a single call.
        /// </summary>
        void MergeAlerts(string deviceId, AlertsMergeResult mergeResult);

        IEnumerable<CurrentDeviceAlertWithCounters> GetCurrentDeviceAlertsWithCounters(string deviceId);

        DateTime? GetLastAlertPostingTimeOfCurrentDevice(string deviceId);

        bool IsPostAlertsNeeded(string deviceId, DateTime lastPostingTime);
    }
}
