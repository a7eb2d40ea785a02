using System;
using SyreVo.AccessDevice.DeviceRegistration.Models;

namespace SyreVo.AccessDevice.DeviceRegistration.Exceptions
{
    /// <summary>
    /// A registration step of the device failed with the given error.
    /// </summary>
    public class DeviceRegistrationException : Exception
    {
        public DeviceRegistrationException(DeviceRegistrationError error)
            : base(error.ToString())
        {
            Error = error;
        }

        public DeviceRegistrationError Error { get; }
    }
}
