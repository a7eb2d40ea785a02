using System.Threading.Tasks;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.Ioc;

namespace KDM.Service.Device.Filters
{
    /// <summary>Stored adaptor parameters (address, identity, connection settings) of a device; null for an unknown device.</summary>
    public class DeviceAdaptorParamsProvider
    {
        public Task<DeviceAdaptorParams> GetAdaptorParamsAsync(string deviceId)
        {
            return Task.FromResult(IoC.Instance().Get<IDeviceDataAccess>().GetDeviceAdaptorParams(deviceId));
        }
    }
}
