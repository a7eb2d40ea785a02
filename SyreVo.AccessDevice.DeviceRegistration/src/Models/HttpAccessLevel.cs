namespace SyreVo.AccessDevice.DeviceRegistration.Models
{
    /// <summary>
    /// Rights of a session on the device's web server; only an administrator may register the device.
    /// </summary>
    public enum HttpAccessLevel
    {
        NonAuthorized,
        User,
        Administrator
    }
}
