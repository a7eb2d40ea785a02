/*
 * Holds device-registration route segments; the {taskId} and {deviceId} placeholders are in the
 * brace form that the FormatRoute helpers replace with real ids.
 */
namespace SyreVo.Utility.Communication.Routes
{
    public class DeviceRegistrationRoutes
    {
        public const string MainRout = "device-registration";
        public const string RegisterDevices = "register-devices";
        public const string Results = "results";
        public const string RegistrationStatus = "status/{taskId}";

        public const string SingleDeviceRegistrationPresets = "registration-presets/{deviceId}";
        public const string RegistrationPresets = "registration-presets";
    }
}
