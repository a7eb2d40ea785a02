using System.Threading.Tasks;

namespace KDM.Worker.DeviceSettings.Services.PropertiesInfo.Abstract
{
    /// <summary>Device settings a device's model supports.</summary>
    public interface IDeviceSettingsDeviceInfoService
    {
        Task<DeviceModelInfo> GetDeviceModelInfoAsync(string deviceId);
    }
}
