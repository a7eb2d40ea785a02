using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Alerts;
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace KDM.Worker.Device.Services
{
    /// <summary>Stores what was polled from a device (general properties, toner levels).</summary>
    public interface IDeviceWorkerService
    {
        void UpdateGeneralDeviceProperties(string deviceId, GeneralDeviceExtractionProperties properties);

        void UpdateTonersGateway(string deviceId, TonersGateway tonersGateway);

        /// <summary>Merges the polled alerts into the device's current alerts: gives the alerts that became current and
        /// those that were completed.</summary>
        void MergeAndUpdateDeviceAlerts(string deviceId, DeviceAlertsInfo alertsInfo, DeviceStatus deviceStatus,
            out IEnumerable<CurrentDeviceAlert> newCurrentAlerts, out IEnumerable<CurrentDeviceAlert> completedAlerts);

        void UpdateDeviceCountersGateway(string deviceId, DeviceCountersGateway counters);

        DeviceStatus GetDeviceStatus(string deviceId);

        void UpdateDeviceStatus(string deviceId, DeviceStatus newStatus);

        void UpdateDeviceStatus(string deviceId, DeviceStatus newStatus, out DeviceStatus newGwStatus, out DeviceStatus oldGwStatus, OfflineReason reason);
    }
}
