using System;
using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace KDM.AccessDevice.UsbDevice
{
    /// <summary>
    /// A USB printer reached through the local device agent on a PC. That agent is a host program outside this tree and
    /// its protocol is unknown: every request fails with NotSupportedException (the discovery engine records the failure).
    /// </summary>
    public class UsbDeviceController
    {
        private readonly string portName;
        private readonly string serialNumber;

        public UsbDeviceController(string portName, string deviceIp, string serialNumber)
        {
            this.portName = portName;
            IpAddress = deviceIp;
            this.serialNumber = serialNumber;
        }

        public string IpAddress { get; }

        /// <summary>Serial numbers of the USB printers the local device agent at <paramref name="ip"/> shares.</summary>
        public static Task<string[]> GetDevicesSerialNumbers(string ip)
        {
            return Task.FromException<string[]>(new NotSupportedException("The local device agent transport is not available"));
        }

        public Task<T> GetPropertyAsync<T>(int propertyId)
        {
            return Task.FromException<T>(new NotSupportedException("The local device agent transport is not available"));
        }

        public Task<DeviceStatus> GetDeviceStatusAsync()
        {
            return Task.FromResult(DeviceStatus.NotConnected);
        }
    }
}
