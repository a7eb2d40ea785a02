/*
 * Fills one GeneralDeviceExtractionProperties from controller reads awaited one at a time in the
 * order written, each wrapped so that a property the device lacks or a controller failure leaves
 * that field at its default instead of failing the whole extraction.
 */
using System;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.DeviceController.Extensions;
using OBROVIK.Utility.DomainModel.Device;

namespace KDM.Service.DeviceSettingsCore.DeviceSettingsExtractors
{
    /// <summary>
    /// Reads the general properties of a device through its controller: host name, location, status, print speed,
    /// firmware and colour capability. A property the device does not give stays empty.
    /// </summary>
    public class GeneralPropertiesExtractor
    {
        private readonly IDeviceController controller;
        private readonly AccessDevice.FunctionalityController.FunctionalityController functionalityController;
        private readonly string ipAddress;
        private readonly DeviceAdaptorParams adaptorParams;

        public GeneralPropertiesExtractor(IDeviceController controller, AccessDevice.FunctionalityController.FunctionalityController functionalityController, string ipAddress, DeviceAdaptorParams adaptorParams)
        {
            this.controller = controller ?? throw new ArgumentNullException(nameof(controller));
            this.functionalityController = functionalityController;
            this.ipAddress = ipAddress;
            this.adaptorParams = adaptorParams;
        }

        public async Task<GeneralDeviceExtractionProperties> ExtractPropertiesAsync(bool isInitial)
        {
            // The device status is read without the ReadAsync wrapper, so any exception from
            // GetDeviceStatusAsync escapes the whole extraction; the other fields fall back to the
            // default of their type.
            var properties = new GeneralDeviceExtractionProperties
            {
                HostName = await ReadAsync(() => controller.GetStringPropertyAsync(DPROP.KDMPGetDeviceDNSHostName)),
                SysLocation = await ReadAsync(() => controller.GetStringPropertyAsync(DPROP.KDMPGetDeviceLocation)),
                DeviceStatus = await controller.GetDeviceStatusAsync(),
                PrintSpeed = await ReadAsync(() => controller.GetIntegerPropertyAsync(DeviceControllerProperties.DEV_PRINTSPEED)),
                Firmware = new DeviceFirmware
                {
                    SystemFirmware = await ReadAsync(() => controller.GetStringPropertyAsync(DeviceControllerProperties.DEV_SYSTEMFIRMWARE)),
                    EngineFirmware = await ReadAsync(() => controller.GetStringPropertyAsync(DeviceControllerProperties.DEV_ENGINEFIRMWARE))
                },
                Capability = new DeviceCapability { IsColor = await ReadAsync(() => controller.IsColorSupportedAsync()) }
            };
            return properties;
        }

        /// <summary>
        /// Only PropertyNotSupportedException and DeviceControllerException become default(T); any
        /// other exception propagates to the caller.
        /// </summary>
        private static async Task<T> ReadAsync<T>(Func<Task<T>> read)
        {
            try
            {
                return await read();
            }
            catch (PropertyNotSupportedException)
            {
                // Both catches return the same default; e.g. a device without engine firmware
                // leaves EngineFirmware null while SystemFirmware is still read.
                return default(T);
            }
            catch (DeviceControllerException)
            {
                return default(T);
            }
        }
    }
}
