using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace KDM.Service.Device.Filters.Abstract
{
    /// <summary>Tells whether a device may take part in a device-settings operation.</summary>
    public interface IDeviceFilterService
    {
        Task<DeviceFilterResult> ValidateDevicesForDsAsync(string deviceId, SubOperationType subOperationType);
    }
}
