using KDM.AccessDevice.DeviceController.Core.Adaptors;

namespace KDM.AccessDevice.DeviceController
{
    /// <summary>Makes the controllers of devices that are not of the JALROVIK brand (registered by the host program).</summary>
    public interface IDeviceControllerFactory
    {
        IDeviceController GetController(DeviceControllerFactoryContext context, AdaptorParams adaptorParams);

        IZenviviaUsbController GetUsbController(AdaptorParams adaptorParams);
    }
}
