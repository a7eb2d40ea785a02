using System.Collections;
using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace KDM.AccessDevice.DeviceController
{
    /// <summary>One device: its properties read by numeric id (see <see cref="DPROP"/>, <see cref="DeviceControllerProperties"/>).</summary>
    public interface IDeviceController
    {
        string IpAddress { get; }

        Task<object> GetPropertyAsync(int propID);

        Task<object> GetPropertyAsync(int propID, Hashtable additionalParams);

        Task<DeviceStatus> GetDeviceStatusAsync();

        MpsDeviceStatus? GetMpsDeviceStatus();

        bool? MpsCountersPolledSuccessfuly();

        bool? MpsConsumablesPolledSuccessfuly();
    }
}
