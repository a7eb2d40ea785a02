namespace KDM.AccessDevice.DeviceController.Core.Adaptors
{
    /// <summary>Credentials for logging in to a device (Command Center, user access, accounting).</summary>
    public class LoginParams
    {
        public string CommandCenterPassword { get; set; }

        public string UserAccessLogin { get; set; }

        public string UserAccessPassword { get; set; }

        /// <summary>"DeviceSetting" or "LocalAuthentication".</summary>
        public string AuthenticationMode { get; set; }

        public string UserAccessLoginForAccounting { get; set; }

        public string UserAccessPasswordForAccounting { get; set; }

        public string AccountAdministrationCode { get; set; }

        public bool IsUseDeviceUserInformation { get; set; }
    }
}
