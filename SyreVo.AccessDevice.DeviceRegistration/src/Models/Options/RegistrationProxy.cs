namespace SyreVo.AccessDevice.DeviceRegistration.Models.Options
{
    /// <summary>
    /// Proxy that the device uses to reach the remote service.
    /// </summary>
    public class RegistrationProxy
    {
        public string Host { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string NotUseProxy { get; set; }
    }
}
