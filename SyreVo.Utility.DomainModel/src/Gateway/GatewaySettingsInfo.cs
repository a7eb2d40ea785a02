/*
 * Plain record of a gateway's settings. It has the same members as CreateGateway plus restart
 * time, registration time and group name, which mirror fields of GatewayGeneralDetails. Times are
 * longs, so unset ones read 0.
 */
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Utility.DomainModel.Gateway
{
    public class GatewaySettingsInfo
    {
        public string AgentId { get; set; }
        public string DeviceRestURL { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Description { get; set; }
        public string AccessCode { get; set; }
        public ConnectionMode ConnectionMode { get; set; }
        public DeviceRegistrationMode DeviceRegistraionMode { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public RegistrationMode RegistrationMode { get; set; }
        public bool AutoDeviceRegistrationEnabled { get; set; }
        public long RestartTime { get; set; }
        public long RegistrationTime { get; set; }
        public string GroupName { get; set; }
    }
}
