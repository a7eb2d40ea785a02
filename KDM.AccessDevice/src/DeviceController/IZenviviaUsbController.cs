using System.Collections.Generic;

namespace KDM.AccessDevice.DeviceController
{
    /// <summary>Printers connected by USB to a host that runs a local agent, addressed by serial number.</summary>
    public interface IZenviviaUsbController
    {
        IList<string> GetSerialNumbers();

        object GetProperty(string serial, int devProperty);

        object GetDeviceStatus(string serial);
    }
}
