using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.GWSetup;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    [DataContract(Name = "proxySettings")]
    public class ProxySettings
    {
        private const string _alphaNumericWithSymbolsValidationRegexString = "^[a-zA-Z0-9!\"#$%&'()*+,-.\\:;<=>?@[\\]^_`{|}~/\\s]*$";
        private const string _alphaNumericValidationErrorMessage = "Only alphanumeric characters and !\"#$%&'()*+,-./:;<=>?@[]^_`{|}~ are allowed";

        /// <summary>
        /// The name of the host providing proxy services.
        /// </summary>
        /// <value>
        /// The name of the host.
        /// </value>
        [Required(AllowEmptyStrings = false)]
        [StringLength(50, ErrorMessage = "Maximum number of characters: 50")]
        [DataMember(Name = "host")]
        public string HostName { get; set; }
        /// <summary>
        /// The port number on the proxy host.
        /// </summary>
        /// <value>
        /// The port number.
        /// </value>
        [DataMember(Name = "port")]
        [Range(0, 65535, ErrorMessage = "Value must be between 0 - 65535")]
        public int? Port { get; set; }
        /// <summary>
        /// A user name on the proxy host.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        [DataMember(Name = "username")]
        [StringLength(50, ErrorMessage = "Maximum number of characters: 50")]
        public string UserName { get; set; }
        /// <summary>
        /// A password to the user's account on the proxy host.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        [DataMember(Name = "password")]
        public string Password { get; set; }
        /// <summary>
        /// Hosts and/or domains that should be contacted directly without going through the proxy.
        /// </summary>
        /// <value>
        /// The not use proxy for following hosts.
        /// </value>
        /// <remarks>
        /// This property is serialized specifically for backwards compatibility with v14.x
        /// It is not used by v15.x and later.  The GW should be able to send this string to
        /// both new and old DAs without error.
        /// </remarks>
        [DataMember(Name="not_use_proxy")]
        [StringLength(256, ErrorMessage = "Maximum number of characters: 256")]
        [RegularExpression(_alphaNumericWithSymbolsValidationRegexString, ErrorMessage = _alphaNumericValidationErrorMessage)]
        public string NotUseProxyForFollowingDomains { get; set; }
        /// <summary>
        /// Indicates if the GW does not have stored proxy settings.
        /// </summary>
        /// <value>
        ///   <c>true</c> if there is an error loading the proxy settings; otherwise, <c>false</c>.
        /// </value>
        [DataMember(Name = "has_error")]
        public bool HasError { get; set; }

        public ProxySettings()
        {
        }

        public ProxySettings(ProxyInformation gwProxy)
        {
            this.HostName = gwProxy.Host;
            this.Port = gwProxy.Port;
            this.UserName = gwProxy.UserName;
            this.Password = gwProxy.Password;
        }

        public override bool Equals(object obj)
        {
            if (obj != null)
            {
                ProxySettings proxyToComp = obj as ProxySettings;
                if (proxyToComp != null)
                {
                    return proxyToComp.HostName == this.HostName &&
                        proxyToComp.UserName == this.UserName &&
                        proxyToComp.Password == this.Password &&
                        proxyToComp.Port == this.Port &&
                        proxyToComp.NotUseProxyForFollowingDomains == this.NotUseProxyForFollowingDomains;     
                }
            }
            return false;
        }

        public override int GetHashCode()
        {

            int hashCodeForHostName = string.IsNullOrEmpty(this.HostName) ? 0 : this.HostName.GetHashCode();
            int hashCodeForPort = this.Port ?? 0;
            int hashCodeForUserName = string.IsNullOrEmpty(this.UserName) ? 0 : this.UserName.GetHashCode();
            int hashCodeForPassword = string.IsNullOrEmpty(this.Password) ? 0 : this.Password.GetHashCode();
            int hashCodeForNotUseProxyForFollowingDomains = string.IsNullOrEmpty(this.NotUseProxyForFollowingDomains) ? 0 : this.NotUseProxyForFollowingDomains.GetHashCode();

            return hashCodeForHostName ^ hashCodeForPort ^ hashCodeForUserName ^ hashCodeForPassword ^ hashCodeForNotUseProxyForFollowingDomains;
        }

        public ProxySettings Clone()
        {
            return (ProxySettings)this.MemberwiseClone();
        }
    }
}
