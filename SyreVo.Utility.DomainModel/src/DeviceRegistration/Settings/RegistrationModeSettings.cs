using OBROVIK.Utility.DomainModel.Device.Enums;

namespace SyreVo.Utility.DomainModel.DeviceRegistration.Settings
{
    public class RegistrationModeSettings
    {
        public DeviceAgentVersionSupport DeviceAgentVersionSupport { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the device supports monitor registration.
        /// This is determined by the DA version, 20.x supports monitor registration.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is device support monitor registration]; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeviceSupportsMonitorRegistration { get; set; }
    }
}
