using System;

namespace KDM.AccessDevice.DeviceController
{
    /// <summary>A device could not be read; <see cref="Exception.Message"/> "sslError" marks an SSL failure.</summary>
    public class DeviceControllerException : Exception
    {
        public DeviceControllerException(string message)
            : base(message)
        {
        }

        public DeviceControllerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
