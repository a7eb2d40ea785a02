/*
 * Input for creating a gateway: connection details with either an access code or a user name and
 * password, plus a token grant type derived from them.
 */
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using SyreVo.Utility.DomainModel.AccessToken.Enum;

namespace SyreVo.Utility.DomainModel.Gateway
{
    public class CreateGatewayRequest
    {
        public string DeviceRestUrl { get; set; }
        public string Description { get; set; }
        public ConnectionMode ConnectionMode { get; set; }
        public string AccessCode { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public RegistrationMode RegistrationMode { get; set; }

        public bool AutoDeviceRegistrationEnabled { get; set; }

        public string SourceAgentId { get; set; }

        /// <summary>
        /// Derived, not stored, and IgnoreDataMember keeps it out of data contract serialization.
        /// It is password only when both UserName and Password are non-empty. For example, UserName
        /// set with Password empty gives code, and so do both null.
        /// </summary>
        [IgnoreDataMember]
        public TokenGrantType GrantType
        {
            get
            {
                if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password))
                {
                    return TokenGrantType.password;
                }
                else
                {
                    return TokenGrantType.code;
                }
            }
        }
    }
}
