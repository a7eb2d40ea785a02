/*
 * Checks and stores the gateway's registration details in one of two ways. In PIN mode it
 * exchanges a PIN for a configuration and access code from the server named in appsettings.json;
 * otherwise it authenticates directly against a device URL the user supplied. ValidateModel reads
 * the previous step's ConnectionModel, adjusts its proxy, builds a client id from a network
 * interface's physical address and calls the auth endpoint, and in PIN mode it writes the received
 * configuration back into the request. ProcessModel copies request fields into the step's stored
 * model. Failures map to Reasons values, so validation returns a code rather than throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using SyreVo.Service.Gateway.Helpers;
using SyreVo.Service.Gateway.GWSetup.Step.Abstract;
using SyreVo.Utility.Communication;
using SyreVo.Utility.Communication.Abstract;
using SyreVo.Utility.DomainModel.AccessToken;
using SyreVo.Utility.DomainModel.AccessToken.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using SyreVo.Utility.DomainModel.GWSetup.TMMSHttpInterface;
using SyreVo.Utility.Communication.Proxy;
using OBROVIK.Utility.Ioc;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security.Logger;

namespace SyreVo.Service.Gateway.GWSetup.Step
{
    public class RegistrationInfoStep :  SetupStepBase
    {
        /// <summary>
        /// Resolved from the IoC container when the instance is created, so the container must be
        /// set up before any step of this type is constructed.
        /// </summary>
        private ILogger<RegistrationInfoStep> _logger = IoC.Instance().GetRequiredService<ILogger<RegistrationInfoStep>>();

        public RegistrationInfoStep(StepModel model) : base(model)
        {
        }

        public override bool CanGoBack
        {
            get
            {
                return true;
            }
        }

        public override bool CanGoNext
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Both casts use as, so the stored model and the request must be RegistrationInfoModel or
        /// the assignments below throw a NullReferenceException.
        /// </summary>
        protected override void ProcessModel(StepModel model)
        {
            var existing = _model as RegistrationInfoModel;
            var request = model as RegistrationInfoModel;

            existing.RegistrationMode = request.RegistrationMode;
            // Set to true whatever the request carries.
            existing.AutoDeviceRegistrationEnabled = true;
            existing.DeviceRestUrl = request.DeviceRestUrl;
            existing.Description = request.Description;
            existing.ConnectionMode = request.ConnectionMode;
            existing.AccessCode = request.AccessCode;
            existing.UserName = request.UserName;
            existing.Password = request.Password;
            existing.DiscoverySetting = request.DiscoverySetting;
            existing.AgentSetting = request.AgentSetting;
            existing.GroupName = request.GroupName;
            // A PIN is kept only in Pin mode, so switching to another mode clears a PIN stored
            // earlier.
            if (existing.RegistrationMode == RegistrationMode.Pin)
                existing.Pin = request.Pin;
            else
                existing.Pin = null;

            existing.SourceAgentId = request.SourceAgentId;
            // A null or empty SourceAgentId means a fresh registration; any other value marks the
            // gateway as migrating from that agent.
            if (!string.IsNullOrEmpty(existing.SourceAgentId))
            {
                existing.GatewayMigrationType = GWMigrationType.migrate;
            }
            else
            {
                existing.GatewayMigrationType = GWMigrationType.registeration;
            }
        }

        protected override Reasons ValidateModel(StepModel model)
        {
            var request = model as RegistrationInfoModel;
            // Settings come from conf/appsettings.json one level above the assembly folder; for
            // example, a binary in /opt/gw/bin reads /opt/gw/conf/appsettings.json. Only its
            // server URL is used, and only in PIN mode.
            var appsettingsPath = Path.Combine(AssemblyDirectory.ToString(), "..");
            GWAppSettings gWAppSettings;
            using (var r = new StreamReader((Path.GetFullPath(Path.Combine(Path.GetFullPath(Path.Combine(appsettingsPath)), "conf")) + "//appsettings.json")))
            {
                string json = r.ReadToEnd();
                gWAppSettings = Newtonsoft.Json.JsonConvert.DeserializeObject<GWAppSettings>(json);
            }

            // The client id below is built from this address, so the same network interface yields
            // the same id on every validation.
            string gwMac_id = NetworkInterfaceHelper.GetNetworkInterface().GetPhysicalAddress().ToString();
            // Requires the previous step to hold a ConnectionModel; the proxy adjustments below
            // change that model in place.
            var connection = PrevStep().GetModel() as ConnectionModel;
            if (connection.Type == DORDALIXConnectionType.DORDALIXOverWan)
            {
                connection.Proxy = null;
            }
            else if (connection.Type == DORDALIXConnectionType.DORDALIXOverProxy)
            {
                // In proxy mode the system default proxy's host and port replace the stored ones
                // only when it has an address. A user name and password already on an existing
                // ProxyInformation are kept.
                WebProxy webProxy = SyreVo.Service.Gateway.Helpers.DefaultProxyHelper.GetDefaultProxy();
                
                if (webProxy.Address != null)
                {
                    if (connection.Proxy != null)
                    {
                        connection.Proxy.Host =  webProxy.Address.Host;
                        connection.Proxy.Port = webProxy.Address.Port;
                    }
                    else
                    {
                        connection.Proxy = new ProxyInformation();
                        connection.Proxy.Host = webProxy.Address.Host;
                        connection.Proxy.Port = webProxy.Address.Port;
                    }
                }
                
            }
            GWProxy gwof_proxy = null;
            // WAN mode, or a proxy entry with no host, sends every call with a null proxy.
            // Credentials are attached only when both user name and password are non-null.
            if (connection.Proxy != null && !string.IsNullOrEmpty(connection.Proxy.Host))
            {
                gwof_proxy = new GWProxy(connection.Proxy.Uri, connection.Proxy.UserName, connection.Proxy.Password);
                if (connection.Proxy.UserName != null && connection.Proxy.Password != null)
                {
                    gwof_proxy.Credentials = new NetworkCredential(connection.Proxy.UserName, connection.Proxy.Password);
                }
            }

            // Colons are stripped; for example, an address string 00:1A:2B:3C:4D:5E gives
            // ngw-001A2B3C4D5E.
            var client_id = "ngw-" + gwMac_id.Replace(":", string.Empty);

            // An empty PIN is rejected before any network call is made.
            if (request.RegistrationMode == RegistrationMode.Pin)
            {
                if (string.IsNullOrEmpty(request.Pin))
                {
                    return Reasons.invalid_request;
                }

                IKFSGWClient client = KFSGWClient.Create(gWAppSettings.dordalix_server_url);
                GatewayConfigurationRequest gatewayConfigurationRequest = new GatewayConfigurationRequest();
                gatewayConfigurationRequest.PinCode = request.Pin;

                try
                {
                    // .Result blocks on the call and wraps failures in an AggregateException,
                    // which is why the catch block inspects InnerException.
                    GatewayConfigurationResponse gatewayConfigurationResponse = client.GetGatewayConfguration(gatewayConfigurationRequest, client_id, gwof_proxy).Result;

                    // A null response is retried up to three more times, 300 ms apart. At most
                    // four requests are made and about 0.9 s is spent sleeping before the step
                    // gives up with invalid_request.
                    for (int i = 0; gatewayConfigurationResponse == null && i != 3; i++)
                    {
                        System.Threading.Thread.Sleep(300);
                        gatewayConfigurationResponse = client.GetGatewayConfguration(gatewayConfigurationRequest, client_id, gwof_proxy).Result;
                    }
                    if(gatewayConfigurationResponse != null)
                    {
                        _logger.SecureLogDebug($"Recieved configuration from DORDALIX: {gatewayConfigurationResponse:json-hidden}");
                        // A response without an access code is treated as a wrong PIN.
                        if (string.IsNullOrEmpty(gatewayConfigurationResponse.AccessCode))
                        {
                            return Reasons.invalid_pin;
                        }

                        // The access code from the server is checked at once with a
                        // client-credentials token request, and getting no token counts as a wrong
                        // PIN.
                        var access_token_request = CreateAccessTokenRequest(client_id, "NETGATEWAY_AGENT", TokenGrantType.ClientCredentials, request.UserName, request.Password, gatewayConfigurationResponse.AccessCode);

                        var token = client.Auth(access_token_request, gwof_proxy).Result;

                        if (token == null)
                        {
                            return Reasons.invalid_pin;
                        }

                        // The server's configuration overwrites the request, so ProcessModel, when
                        // given this same request, stores server values for the fields it copies
                        // instead of what the user entered. Connection mode is fixed to Push.
                        request.AccessCode = gatewayConfigurationResponse.AccessCode;
                        request.AgentSetting = gatewayConfigurationResponse.AgentSetting;
                        request.Description = gatewayConfigurationResponse.Description;
                        request.DeviceRestUrl = gatewayConfigurationResponse.Url;
                        request.ConnectionMode = ConnectionType.Push;
                        request.DiscoverySetting = gatewayConfigurationResponse.DiscoverySetting;
                        request.SingleCommunication = OnOffType.Off;
                        request.GroupName = gatewayConfigurationResponse.GroupName;
                        request.SourceAgentId = gatewayConfigurationResponse.SourceAgentId;

                        return Reasons.ok;
                    }
                    else
                    {
                        return Reasons.invalid_request;
                    }
                    
                }
                catch(Exception ex)
                {
                    // Inner exception messages are matched exactly against these keys. Anything
                    // else, including having no inner exception, ends as invalid_request.
                    if(ex.InnerException != null)
                    {
                        if (ex.InnerException.Message == "str_lbl-invalid-connection")
                        {
                            return Reasons.invalid_connection_information;
                        }
                        else if (ex.InnerException.Message == "str_lbl-bad-code")
                        {
                            return Reasons.invalid_pin;
                        }
                    }
                    return Reasons.invalid_request;
                }
            }
            else
            {
                // Outside PIN mode the user-supplied DeviceRestUrl is the server address.
                IKFSGWClient client = KFSGWClient.Create(request.DeviceRestUrl);
                TokenGrantType tokenGrantType;

                // The password grant needs both user name and password non-empty; otherwise the
                // access code is sent with client credentials.
                if ((!string.IsNullOrEmpty(request.UserName) && !string.IsNullOrEmpty(request.Password)))
                {
                    tokenGrantType = TokenGrantType.Password;
                }
                else
                {
                    tokenGrantType = TokenGrantType.ClientCredentials;
                }
                var access_token_request = CreateAccessTokenRequest(client_id, "NETGATEWAY_AGENT", tokenGrantType, request.UserName, request.Password, request.AccessCode);
                try
                {
                    var token = client.Auth(access_token_request, gwof_proxy).Result;
                    if (token != null)
                    {
                        return Reasons.ok;
                    }
                    // A missing token and any unmatched failure both map to the reason for the
                    // chosen grant: bad_client_cradentials for client credentials and
                    // bad_username_or_pw for password.
                    return tokenGrantType == TokenGrantType.ClientCredentials ? Reasons.bad_client_cradentials : Reasons.bad_username_or_pw;
                }
                catch (Exception ex)
                {
                    if(ex.InnerException != null)
                    {
                        if (ex.InnerException.Message == "str_lbl-invalid-url")
                        {
                            return Reasons.device_invalid_url;
                        }
                        else if (ex.InnerException.Message == "str_lbl-invalid-connection")
                        {
                            return Reasons.invalid_connection_information;
                        }
                        else if (ex.InnerException.Message == "str_lbl-unauthorizeduser")
                        {
                            return Reasons.unauthorized_exception;
                        }
                        else if (ex.InnerException.Message == "str_lbl-bad-code")
                        {
                            return Reasons.bad_client_cradentials;
                        }
                        else if (ex.InnerException.Message == "str_lbl-bad-password")
                        {
                            return Reasons.bad_username_or_pw;
                        }
                        else if (ex.InnerException.Message == "str_lbl-user-locked")
                        {
                            return Reasons.userlocked_exception;
                        }
                    }                    
                    return tokenGrantType == TokenGrantType.ClientCredentials ? Reasons.bad_client_cradentials : Reasons.bad_username_or_pw;
                }
            }
        }
        /// <summary>
        /// CodeBase is a file URI whose path is escaped; UriBuilder.Path is unescaped before the
        /// directory is taken, so a folder name with spaces resolves correctly.
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                UriBuilder uri = new UriBuilder(typeof(RegistrationInfoStep).GetTypeInfo().Assembly.CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }
        /// <summary>
        /// Optional arguments left out stay null in the request; for example, RefreshToken is never
        /// passed by the calls in this class.
        /// </summary>
        private AccessTokenRequest CreateAccessTokenRequest(string clientId, string clientRef, TokenGrantType grantType,
            string username = null,
            string password = null,
            string code = null,
            string refreshToken = null)
        {
            return new AccessTokenRequest()
            {
                ClientId = clientId,
                ClientRef = clientRef,
                GrantType = grantType,
                UserName = username,
                Password = password,
                Code = code,
                RefreshToken = refreshToken
            };
        }
    }
}
