/*
 * Contract for the device store. It covers lookups by device id or IP address, status reads and
 * writes, connection parameters, and updates of polled values such as general properties, toner
 * levels and counters. DeviceWorkerService passes its polled-value updates straight through to
 * this interface.
 */
using System;
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.Device.OptionalsFunctions;
using OBROVIK.Utility.DomainModel.HyPASApplications;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// Devices of the gateway: connection parameters, status and the latest polled values.
    /// Passwords are stored plain (as the CSV import and discovery store them).
    /// </summary>
    public interface IDeviceDataAccess
    {
        DeviceAdaptorParams GetDeviceAdaptorParams(string deviceId);

        void InsertOrUpdate(DeviceModel device);

        /// <summary>
        /// This overload reports the outcome both as the returned bool and through the out
        /// OperationStatusInfo.
        /// </summary>
        bool InsertOrUpdate(DeviceModel device, out OperationStatusInfo status);

        IReadOnlyCollection<string> GetDeletedDeviceIds();

        /// <summary>
        /// Finds the device by IP address instead of by device id.
        /// </summary>
        DeviceAdaptorParams GetDeviceAdaptorParamsByDeviceIp(string ipAddress);

        /// <summary>
        /// Writes the status by IP address instead of by device id.
        /// </summary>
        void UpdateStatusByIpAddress(string ipAddress, DeviceStatus status);

        int GetPreviouslyDiscoveredDevicesCount(DateTime since);

        void DeleteUnregisteredDevices();

        void UpdateGeneralDeviceProperties(string deviceId, GeneralDeviceExtractionProperties properties);

        void UpdateTonersGateway(string deviceId, TonersGateway tonersGateway);

        void UpdateDeviceCountersGateway(string deviceId, DeviceCountersGateway counters);

        IEnumerable<DeviceOfflineLog> SelectDeviceOfflineLog();

        IDictionary<string, DeviceConnectionParams> GetAllDevicesConnectionParams();

        DeviceConnectionParams GetDeviceConnectionParams(string deviceId);

        /// <summary>
        /// Applies one set of connection parameters to every listed device.
        /// </summary>
        void UpdateDeviceConnectionParameters(IEnumerable<string> deviceIds, DeviceConnectionParams connectionParams);

        /// <summary>
        /// DeviceWorkerService passes a one-id list, takes the first entry's value, and uses
        /// DeviceStatus.Unknown when the dictionary is empty.
        /// </summary>
        IDictionary<string, DeviceStatus> GetDeviceStatuses(IEnumerable<string> deviceIds);

        void UpdateDeviceStatus(string deviceId, DeviceStatus status);

        bool IsJalrovikDevice(string deviceId);

        TonersGateway GetLatestTonersGateway(string deviceId);

        IEnumerable<string> GetRegisteredUsbDeviceIds(string host);

        IEnumerable<string> GetDeviceIds(List<string> addresses, bool registeredOnly);

        DeviceCountersGateway GetDeviceCountersGateway(string deviceId);

        IEnumerable<DeviceBaseInfoLight> GetDeviceBaseInfoLight(IEnumerable<string> deviceIds);

        DateTime? GetLastCountersValueAddedOfCurrentDevice(string deviceId);

        DateTime? GetLastCountersPostingTimeOfCurrentDevice(string deviceId);

        DateTime? GetLastConsumablesValueAddedOfCurrentDevice(string deviceId);

        DateTime? GetLastConsumablesPostingTimeOfCurrentDevice(string deviceId);

        DeviceBaseInfo GetDeviceBaseInfo(string deviceId);

        DeviceProperties GetDeviceProperties(string deviceId);

        bool IsDeviceDeleted(string deviceId);

        DeviceConsumables GetCurrentDeviceConsumables(string deviceId);

        DeviceLifeCounters GetDeviceLifeCounters(string deviceId);

        DeviceTonerStatus GetDeviceTonerStatus(string deviceId);

        IEnumerable<OptionalFunction> GetOptionalFunctions(string deviceId);

        IEnumerable<HyPASApplication> GetHyPASApplications(string deviceId);
    }
}
