using System;
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// Devices of the gateway: connection parameters, status and the latest polled values.
    /// Passwords are stored plain (as the CSV import and discovery store them).
    /// </summary>
    public interface IDeviceDataAccess
    {
        DeviceAdaptorParams GetDeviceAdaptorParams(string deviceId);

        DeviceConnectionParams GetDeviceConnectionParams(string deviceId);

        void UpdateDeviceConnectionParameters(IEnumerable<string> deviceIds, DeviceConnectionParams connectionParams);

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
    }
}
