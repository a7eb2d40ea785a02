/*
 * Writes values polled from a device through IDeviceDataAccess, and merges polled alerts with the
 * stored ones through IDeviceAlertDataAccess. Most methods pass a single call straight through.
 * The alert merge compares alerts by five fields and sends both resulting lists in one MergeAlerts
 * call. The status overload with out parameters reads the old status before it writes the new one.
 */
using System.Collections.Generic;
using System.Linq;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Alerts;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.Ioc;

namespace KDM.Worker.Device.Services
{
    /// <summary>Stores what was polled from a device through the device data access.</summary>
    [ImplementationOf(typeof(IDeviceWorkerService))]
    public class DeviceWorkerService : IDeviceWorkerService
    {
        /// <summary>
        /// The container is asked on every read of this property, and nothing is cached in the
        /// service.
        /// </summary>
        private IDeviceDataAccess DataAccess => IoC.Instance().GetRequiredService<IDeviceDataAccess>();

        public void UpdateGeneralDeviceProperties(string deviceId, GeneralDeviceExtractionProperties properties)
        {
            DataAccess.UpdateGeneralDeviceProperties(deviceId, properties);
        }

        public void UpdateTonersGateway(string deviceId, TonersGateway tonersGateway)
        {
            DataAccess.UpdateTonersGateway(deviceId, tonersGateway);
        }

        /// <summary>
        /// Polled alerts not yet current become current; current alerts not polled any more are completed. A device that
        /// did not answer gives no alerts, so its current alerts stay.
        /// </summary>
        public void MergeAndUpdateDeviceAlerts(string deviceId, DeviceAlertsInfo alertsInfo, DeviceStatus deviceStatus,
            out IEnumerable<CurrentDeviceAlert> newCurrentAlerts, out IEnumerable<CurrentDeviceAlert> completedAlerts)
        {
            var alertDataAccess = IoC.Instance().GetRequiredService<IDeviceAlertDataAccess>();
            // ToList reads the stored alerts once, because both comparisons below go over this
            // list many times.
            var current = alertDataAccess.GetFullCurrentDeviceAlerts(deviceId).ToList();
            // A null alertsInfo, or null Alerts, counts as no polled alerts.
            var polled = alertsInfo?.Alerts ?? new List<CurrentDeviceAlert>();
            // Example: stored {A, B} and polled {B, C} give new {C}; unless the device is
            // NotConnected, they also give completed {A}.
            newCurrentAlerts = polled.Where(a => !current.Any(c => IsSameAlert(c, a))).ToList();
            completedAlerts = deviceStatus == DeviceStatus.NotConnected
                ? new List<CurrentDeviceAlert>()
                : current.Where(c => !polled.Any(a => IsSameAlert(c, a))).ToList();
            alertDataAccess.MergeAlerts(deviceId, new AlertsMergeResult { NewCurrentAlerts = newCurrentAlerts, FromCurrentToCompletedAlerts = completedAlerts });
        }

        public void UpdateDeviceCountersGateway(string deviceId, DeviceCountersGateway counters)
        {
            DataAccess.UpdateDeviceCountersGateway(deviceId, counters);
        }

        public DeviceStatus GetDeviceStatus(string deviceId)
        {
            var statuses = DataAccess.GetDeviceStatuses(new List<string> { deviceId });
            // A device id with no stored status yields Unknown, so First is never called on an
            // empty dictionary.
            return statuses.Count > 0 ? statuses.First().Value : DeviceStatus.Unknown;
        }

        public void UpdateDeviceStatus(string deviceId, DeviceStatus newStatus)
        {
            DataAccess.UpdateDeviceStatus(deviceId, newStatus);
        }

        public void UpdateDeviceStatus(string deviceId, DeviceStatus newStatus, out DeviceStatus newGwStatus, out DeviceStatus oldGwStatus, OfflineReason reason)
        {
            // This read must come before the update, or it would return the new status.
            oldGwStatus = GetDeviceStatus(deviceId);
            UpdateDeviceStatus(deviceId, newStatus);
            newGwStatus = newStatus;
        }

        private static bool IsSameAlert(CurrentDeviceAlert a, CurrentDeviceAlert b)
        {
            // Only these five fields decide whether two alerts are the same alert.
            return a.Code == b.Code && a.CodeDecoded == b.CodeDecoded && a.Group == b.Group && a.GroupIndex == b.GroupIndex && a.Location == b.Location;
        }
    }
}
