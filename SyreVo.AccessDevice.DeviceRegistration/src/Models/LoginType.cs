namespace SyreVo.AccessDevice.DeviceRegistration.Models
{
    /// <summary>
    /// How a login to the device's web server is checked: user login off (device password only), the device's own user
    /// list, or a network (domain) account.
    /// </summary>
    public enum LoginType
    {
        Off,
        Local,
        Network
    }
}
