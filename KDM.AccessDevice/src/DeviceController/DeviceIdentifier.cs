using System;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController.Extensions;
using OBROVIK.Utility.DomainModel.Device;

namespace KDM.AccessDevice.DeviceController
{
    /// <summary>Tells whether the device now answering at a stored address is still the stored device.</summary>
    public static class DeviceIdentifier
    {
        /// <summary>Compares the serial number the device reports with the stored one (the MAC address where none is stored).</summary>
        public static async Task<bool> IsSameDeviceAsync(DeviceAdaptorParams stored, IDeviceController controller)
        {
            if (!string.IsNullOrWhiteSpace(stored.SerialNumber))
            {
                string serialNumber = await controller.GetStringPropertyAsync(DeviceControllerProperties.DEV_SERIALNUMBER);
                return string.Equals(serialNumber?.Trim(), stored.SerialNumber.Trim(), StringComparison.OrdinalIgnoreCase);
            }
            string macAddress = await controller.GetStringPropertyAsync(DeviceControllerProperties.DEV_MACADDRESS);
            return Normalize(macAddress) == Normalize(stored.MacAddress);
        }

        private static string Normalize(string macAddress)
        {
            return macAddress?.Replace(":", string.Empty).Replace("-", string.Empty).ToUpperInvariant();
        }
    }
}
