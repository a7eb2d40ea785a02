using System.Collections.Generic;
using System.Linq;
using OBROVIK.Utility.DomainModel.Device;

namespace OBROVIK.DataAccess.Data.Device
{
    public partial class DeviceDataAccess
    {
        /// <summary>The device was deleted: its "Device" row is kept without base information.</summary>
        public bool IsDeviceDeleted(string deviceId)
        {
            return GetDeletedDeviceIds().Contains(deviceId);
        }

        /// <summary>Base information with the stored status, and the colour capability, of a device.</summary>
        public DeviceProperties GetDeviceProperties(string deviceId)
        {
            var baseInfo = GetDeviceBaseInfo(deviceId) ?? new DeviceBaseInfo { DeviceId = deviceId };
            if (GetDeviceStatuses(new List<string> { deviceId }).TryGetValue(deviceId, out var status))
            {
                baseInfo.Status = status;
            }
            return new DeviceProperties
            {
                BaseInfo = baseInfo,
                Capability = new DeviceCapability { IsColor = GetDeviceTonerStatus(deviceId).IsColor ?? false }
            };
        }
    }
}
