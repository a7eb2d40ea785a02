/*
 * Contract with one read of a non-nullable MpsDeviceStatus value.
 */
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace KDM.AccessDevice.DeviceController
{
    public interface IMpsDeviceController
    {
        MpsDeviceStatus GetMpsDeviceStatus();
    }
}
