/*
 * Registers this gateway agent with a remote device REST service and keeps its registration,
 * configuration and connection settings in step with what is stored locally through the gateway
 * data access. After registration, each remote call follows one path: read the stored gateway
 * info, create a client for the stored device REST URL, attach the proxy from GetProxy, and
 * authenticate with an access-token request built from the stored refresh token, with
 * UpdateAccessToken registered as the token callback. CreateGateway differs because it
 * authenticates with the caller's credentials or access code and stores the returned tokens, so it
 * must succeed before the refresh-token methods can work. Connection updates validate, encrypt and
 * persist proxy settings and start, stop or restart the single-point communication channel when
 * its state or proxy endpoint changes. When secure mode is on, some data is cleaned, masked or
 * left out before it is sent.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.Common.Security.Logger;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.Communication;
using SyreVo.Utility.Communication.Abstract;
using SyreVo.Utility.Communication.Proxy;
using SyreVo.Utility.DomainModel.AccessToken;
using SyreVo.Utility.DomainModel.AccessToken.Enum;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using SyreVo.Utility.DomainModel.ReservedTasks;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.AuditLogCore.Model;
using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.GatewayInfoAnonymization;
using Microsoft.Extensions.Options;
using OBROVIK.Utility.DomainModel.Application;

namespace SyreVo.Service.Gateway.Service
{
    public partial class GatewayService : IGatewayService
    {
        /// <summary>
        /// Passed as the client reference in every access-token request built in this class.
        /// </summary>
        private const string CLIENT_REF = "NETGATEWAY_AGENT";

        private ILogger<IGatewayService> _logger;
        private IGatewayDataAccess _gatewayDataAccess;
        private IAgentInformationManager _agentInformationManager;
        private GatewayConnectionStatus connStatus;
        private SyreVo.Utility.DomainModel.Package.TMMSHttpInterface.GetPackageResponse localAgentPackage;
        private readonly string localAgentDirPath;
        private readonly string localAgentFilePath;
        private DateTime connStatusCacheTime = DateTime.Now;
        private const string LocalAgentInstallerProperty = "LocalAgentInstaller";
        private DateTime dordalixLocalAgentCacheTime = DateTime.Now;
        private string dordalixLocalAgentPackageVersion =  string.Empty;

        /// <summary>
        /// Resolved from the IoC container on every read instead of being held in a field.
        /// </summary>
        public bool IsSecureMode => IoC.Instance().Get<IOptions<AppSettings>>().Value.IsSecureMode;

        /// <summary>
        /// Logger and gateway data access are mandatory, and a null for either throws
        /// ArgumentNullException.
        /// </summary>
        public GatewayService(ILogger<IGatewayService> logger,
                                IGatewayDataAccess gatewayDataAccess,
                                IAgentInformationManager agentInformationManager)
        {
            if (logger == null)
                throw new ArgumentNullException("logger");

            if (gatewayDataAccess == null)
                throw new ArgumentNullException("gatewayDataAccess");


            _logger = logger;
            _gatewayDataAccess = gatewayDataAccess;
            _agentInformationManager = agentInformationManager;
            // Both paths come from the working directory at construction time. For example, a
            // working directory of /app gives /app/localagent and /app/localagent/LDA.zip.
            localAgentDirPath = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(),"localagent");
            localAgentFilePath = System.IO.Path.Combine(localAgentDirPath,"LDA.zip");

        }
                                

        /// <summary>
        /// Returns -1 when a gateway is already stored, when authentication returns null or when
        /// PostAgent reports failure. Otherwise it returns the internal id from CreateAgent.
        /// Nothing is persisted unless both remote calls succeed.
        /// </summary>
        public async Task<int> CreateGateway(CreateGatewayRequest request, ConnectionModel connection)
        {
            int gatewayInternalId = -1;

            // Only one gateway registration is kept, so any stored info stops the call before any
            // remote request is made.
            if (this._gatewayDataAccess.GetGatewayInfo() != null)
            {
                _logger.LogDebug("GatewayController.CreateGateway(): Gateway has previously registered");
                return gatewayInternalId;
            }

            // AutoDetect copies the system default proxy's host and port into connection.Proxy and
            // keeps any user name and password already there. If the system reports no proxy
            // address, connection.Proxy is left exactly as supplied.
            if(connection.Type == DORDALIXConnectionType.AutoDetect)
            {
                var proxySetting = SyreVo.Service.Gateway.Helpers.DefaultProxyHelper.GetDefaultProxy();
                if(proxySetting.Address != null)
                {
                    if(connection.Proxy != null)
                    {
                        connection.Proxy.Host = proxySetting.Address.Host;
                        connection.Proxy.Port = proxySetting.Address.Port;
                    }
                    else
                    {
                        connection.Proxy = new ProxyInformation();
                        connection.Proxy.Host = proxySetting.Address.Host;
                        connection.Proxy.Port = proxySetting.Address.Port;
                    }
                }
            }
            else if(connection.Type == DORDALIXConnectionType.Direct)
            {
                // Direct drops any supplied proxy, so the client below connects without one.
                connection.Proxy = null;
            }

            GWProxy proxy = null;
            // A proxy is built only when a host is present. Network credentials are attached only
            // when both user name and password are non-null.
            if (connection.Proxy != null && !string.IsNullOrEmpty(connection.Proxy.Host))
            {
                proxy = new GWProxy(connection.Proxy.Uri, connection.Proxy.UserName, connection.Proxy.Password);
                if (connection.Proxy.UserName != null && connection.Proxy.Password != null)
                {
                    proxy.Credentials = new NetworkCredential(connection.Proxy.UserName, connection.Proxy.Password);
                }
            }

            // The client targets the URL from the request because no device URL is stored before
            // registration.
            IKFSGWClient dordalixClient = KFSGWClient.Create(request.DeviceRestUrl);

            AgentRegistrationRequest agent = await ConstructAgentModel(request.ConnectionMode, request.Description, request.SourceAgentId);
            
            GatewayInfoAnonymizationConfiguration gatewayInfoAnonymizationConfiguration = IoC.Instance().GetRequiredService<IGatewayInfoAnonymizationConfigurationDataAccess>().GetConfiguration();

            // Cleaning runs only when secure mode and the anonymization setting are both on. It
            // happens before authentication and PostAgent, so the posted agent carries the cleaned
            // details.
            if(IsSecureMode && gatewayInfoAnonymizationConfiguration.IsEnabled == true)
            {
                 CleanSecureData(agent.AgentDetails);
            }

            // The token request uses the agent id produced by ConstructAgentModel, so the same id
            // is authenticated, posted and then stored.
            AccessTokenRequest accessReq = CreateAccessTokenRequest(agent.AgentDetails.AgentId, CLIENT_REF, request.GrantType, request.UserName, request.Password, request.AccessCode);
            
            AccessTokenResponse authRes = await dordalixClient.Auth(accessReq, proxy, true);
            // A null auth response ends registration with -1, and PostAgent is never called.
            if (authRes == null)
                return gatewayInternalId;
            
            // Posts with a null mode argument, whereas re-registration and anonymization updates
            // pass "update-only".
            bool resultSuccess = await dordalixClient.PostAgent(agent, accessReq, null, proxy);

            _logger.LogDebug($"GatewayService.CreateGateway(): The response returned by POST Agent API is {resultSuccess} for agentId:{agent.AgentDetails.AgentId}");

            if (resultSuccess)
            {
                CreateGateway createGateway = new CreateGateway();
                createGateway.AgentId = agent.AgentDetails.AgentId;
                createGateway.ConnectionMode = request.ConnectionMode;
                // A password grant is stored as UserCredential mode. Any other grant type, such as
                // an access code, is stored as AccessCode.
                createGateway.DeviceRegistraionMode = (request.GrantType == TokenGrantType.password) ? DeviceRegistrationMode.UserCredential : DeviceRegistrationMode.AccessCode;
                createGateway.UserName = request.UserName;
                // The password is stored encrypted, and a null or empty password is stored as
                // null.
                createGateway.Password = !string.IsNullOrEmpty(request.Password) ? encryptor.Encrypt(request.Password).ToString() : null;
                createGateway.AccessCode = request.AccessCode;
                createGateway.Description = request.Description;
                createGateway.DeviceRestURL = request.DeviceRestUrl;
                // These tokens are what every later refresh-token request in this class depends
                // on.
                createGateway.RefreshToken = authRes.RefreshToken;
                createGateway.AccessToken = authRes.AccessToken;
                createGateway.AutoDeviceRegistrationEnabled = true;
                createGateway.RegistrationMode = request.RegistrationMode;
                gatewayInternalId = _gatewayDataAccess.CreateAgent(createGateway);
            }

            return gatewayInternalId;
        }

        /// <summary>
        /// Re-posts the current agent details for the stored agent id in "update-only" mode,
        /// authenticating with the stored refresh token. Any exception, including one from a
        /// missing stored gateway, is logged and turned into false.
        /// </summary>
        public async Task<bool> ReRegisterGateway()
        {
            try
            {
                var gatewaySettingsInfo = this._gatewayDataAccess.GetGatewayInfo();
                var createGatewayRequest = new CreateGatewayRequest()
                {
                    AccessCode = gatewaySettingsInfo.AccessCode,
                    DeviceRestUrl = gatewaySettingsInfo.DeviceRestURL,
                    Description = gatewaySettingsInfo.Description,
                    AutoDeviceRegistrationEnabled = true,
                    RegistrationMode = gatewaySettingsInfo.RegistrationMode,
                    UserName = gatewaySettingsInfo.UserName,
                    Password = gatewaySettingsInfo.Password,
                    ConnectionMode = ConnectionMode.Normal
                };
                var proxy = this.GetProxy();
                var dordalixClient = KFSGWClient.Create(gatewaySettingsInfo.DeviceRestURL);
                // Lets the client hand refreshed tokens back through UpdateAccessToken during the
                // call.
                dordalixClient.UpdateAccessTokenCallback = this.UpdateAccessToken;
                var accessTokenRequest = this.CreateAccessTokenRequest(gatewaySettingsInfo.AgentId, CLIENT_REF, TokenGrantType.refresh_token, null, null, null, gatewaySettingsInfo.RefreshToken);

                // Only the description and Normal connection mode from the request object feed the
                // agent model. A null source agent id is passed.
                var agent = await ConstructAgentModel(createGatewayRequest.ConnectionMode, createGatewayRequest.Description, null);
                GatewayInfoAnonymizationConfiguration gatewayInfoAnonymizationConfiguration = IoC.Instance().GetRequiredService<IGatewayInfoAnonymizationConfigurationDataAccess>().GetConfiguration();

                if (IsSecureMode && gatewayInfoAnonymizationConfiguration.IsEnabled == true)
                {
                    CleanSecureData(agent.AgentDetails);
                }

                // Overwrites the constructed agent id with the stored one, so the update targets
                // the existing registration.
                agent.AgentDetails.AgentId = gatewaySettingsInfo.AgentId;

                var resultSuccess = await dordalixClient.PostAgent(agent, accessTokenRequest, "update-only", proxy);
                _logger.LogDebug($"GatewayService.ReRegisterGateway(): The response returned by POST Agent API is {resultSuccess} for agentId:{agent.AgentDetails.AgentId}");
                return resultSuccess;
            }
            catch (Exception ex)
            {
                _logger.SecureLogError(ex, $"Error in GatewayService.ReRegisterGateway()");
                return false;
            }
        }

        /// <summary>
        /// Sends only an AgentSetting section, so the update request lists just that one item type.
        /// The result is only logged. When no gateway is stored, PostAgentConfig yields false
        /// without a remote call.
        /// </summary>
        public async Task SendDiscoveryIntervalToDordalix()
        {
            var reservedTaskConfiguration = IoC.Instance().GetRequiredService<IReservedTaskService>().GetCurrnetConfiguration();

            var configuration = new AgentConfiguration()
            {
                AgentSetting = new AgentSetting()
                {
                    discoveryInterval = _gatewayDataAccess.GetDiscoveryInterval(),
                    autoUpgradeSetting = _gatewayDataAccess.GetAutoupdateSettings(),
                    taskExecution = reservedTaskConfiguration.IsEnabled ? OnOffType.On : OnOffType.Off
                }
            };

            var result = await PostAgentConfig(configuration);
            _logger.LogDebug($"Discovery interval was sent to DORDALIX: {result}");
        }

        public GatewaySettingsInfo GetGatewayInfo()
        {
            return this._gatewayDataAccess.GetGatewayInfo();
        }

        public bool CreateAgentProperties(string Id, string jsonValue)
        {
            return this._gatewayDataAccess.CreateAgentProperties(Id, jsonValue);
        }

        /// <summary>
        /// Normalizes proxy settings before they are stored. For example, a Direct model with host
        /// and credentials is stored with all four proxy fields null. An AutoDetect model keeps
        /// only its credentials, and a password is always stored encrypted.
        /// </summary>
        public bool CreateGatewayExternalProxy(ConnectionModel connectionModel)
        {
            // Guarantees a Proxy object so the property writes below cannot hit a null reference.
            if (connectionModel.Proxy == null)
            {
                connectionModel.Proxy = new ProxyInformation();
                connectionModel.Proxy.UserName = null;
                connectionModel.Proxy.Password = null;
                connectionModel.Proxy.Port = null;
                connectionModel.Proxy.Host = null;
            }

            if (connectionModel.Type == DORDALIXConnectionType.Direct)
            {
                connectionModel.Proxy.UserName = null;
                connectionModel.Proxy.Password = null;
                connectionModel.Proxy.Port = null;
                connectionModel.Proxy.Host = null;
            }

            // AutoDetect stores no host or port. They are filled from the system default proxy
            // when the model is read back or used for registration.
            if (connectionModel.Type == DORDALIXConnectionType.AutoDetect)
            {
                connectionModel.Proxy.Port = null;
                connectionModel.Proxy.Host = null;
            }

            // Without a user name a password is meaningless, so both are cleared.
            if (string.IsNullOrEmpty(connectionModel.Proxy.UserName))
            {
                connectionModel.Proxy.UserName = null;
                connectionModel.Proxy.Password = null;
            }
            
            // Any password that survives normalization is encrypted before it is persisted.
            if (connectionModel.Proxy.Password != null)
            {
                connectionModel.Proxy.Password = encryptor.Encrypt(connectionModel.Proxy.Password);
            }

            return this._gatewayDataAccess.CreateGatewayExternalProxy(connectionModel);
        }

        /// <summary>
        /// The steps run in this order: fill missing proxy data, clear it for Direct, reuse the
        /// stored password, validate, clear AutoDetect host and port, then stop on validation
        /// failure. After that it normalizes credentials, encrypts, adjusts the single-point
        /// channel, persists and audits. Validation runs before the AutoDetect host and port are
        /// cleared.
        /// </summary>
        public ProxyConnectionSetup UpdateGatewayConnection(ConnectionModel connectionModel)
        {
            var AuditLog = IoC.Instance().Get<IAuditLogManager>();
            var currentGWConnectionModel = _gatewayDataAccess.GetGatewayConnectionModel();
            // The audit label comes from the incoming type. AutoDetect leaves it empty.
            string oldConnectionMode = string.Empty;

            if (connectionModel.Type == DORDALIXConnectionType.Direct)
            {
                oldConnectionMode = "Direct connection";
            }
            else if (connectionModel.Type == DORDALIXConnectionType.Proxy)
            {
                oldConnectionMode = "Proxy connection";
            }


            // Ensures a Proxy object exists so later reads of its fields cannot throw.
            if (connectionModel.Proxy == null)
            {
                connectionModel.Proxy = new ProxyInformation();
                connectionModel.Proxy.UserName = null;
                connectionModel.Proxy.Password = null;
                connectionModel.Proxy.Port = null;
                connectionModel.Proxy.Host = null;
            }

            if (connectionModel.Type == DORDALIXConnectionType.Direct)
            {
                connectionModel.Proxy.UserName = null;
                connectionModel.Proxy.Password = null;
                connectionModel.Proxy.Port = null;
                connectionModel.Proxy.Host = null;
            }

            // When a user name is kept, no new password is flagged and the password field is
            // empty, the stored password is reused so the credentials stay complete for validation
            // and saving.
            if(connectionModel.Proxy.UserName != null && connectionModel.Proxy.setNewPassword == false && string.IsNullOrEmpty(connectionModel.Proxy.Password))
            {
                connectionModel.Proxy.Password = currentGWConnectionModel?.Proxy?.Password;
            }

            // Validation sees the model before AutoDetect host and port are cleared.
            Reasons reasons = IoC.Instance().GetRequiredService<IGatewayProxyService>().ValidateProxyModel(connectionModel);

            if (connectionModel.Type == DORDALIXConnectionType.AutoDetect)
            {
                connectionModel.Proxy.Port = null;
                connectionModel.Proxy.Host = null;
            }

            // On validation failure a failure audit event is written and the method returns before
            // anything is persisted or the single-point channel is touched.
            if (reasons != Reasons.None)
            {
                AuditLog.WriteEvent("admin", AuditEventType.GW_CONNECTION_MODE_CHANGE, AuditOutcome.Failure, oldConnectionMode);
                return new ProxyConnectionSetup
                {
                    ResultCode = ResultCode.Failure,
                    Reasons = reasons
                };
            }

            if (string.IsNullOrEmpty(connectionModel.Proxy.UserName))
            {
                connectionModel.Proxy.UserName = null;
                connectionModel.Proxy.Password = null;
                // With no user name, setNewPassword is forced to true and both credentials are
                // stored as null.
                connectionModel.Proxy.setNewPassword = true;
            }

            // Any remaining password is encrypted just before the channel handling and persistence
            // that follow.
            if (connectionModel.Proxy.Password != null)
            {
                connectionModel.Proxy.Password = encryptor.Encrypt(connectionModel.Proxy.Password);
            }

            // With no stored model, the comparison is against null and always counts as a change.
            // Enabling then calls StartStone, and disabling calls StopStone.
            if (connectionModel.SinglePointCommunication != currentGWConnectionModel?.SinglePointCommunication)
            {
                if (connectionModel.SinglePointCommunication)
                {
                    bool singlePointCommunication = StartStone(connectionModel, false);
                    // Stores the outcome of StartStone, so a failed start is saved as disabled
                    // rather than as requested.
                    connectionModel.SinglePointCommunication = singlePointCommunication;
                }
                else
                {
                    StopStone();
                }
            }
            else
            {
                if (connectionModel.SinglePointCommunication)
                {
                    // While the channel stays enabled, it is restarted only when the proxy host or
                    // port differs from the stored one.
                    if (connectionModel.Proxy?.Host != currentGWConnectionModel?.Proxy?.Host || connectionModel.Proxy?.Port != currentGWConnectionModel?.Proxy?.Port)
                    {
                        RestartStone(connectionModel);
                    }
                }
            }

            bool response = this._gatewayDataAccess.UpdateGWConnection(connectionModel);
            // An audit event is written only when a stored model existed and the connection type
            // changed. Its outcome follows the persistence result.
            if (currentGWConnectionModel != null && currentGWConnectionModel.Type != connectionModel.Type)
            {
                if (response)
                {
                    AuditLog.WriteEvent("admin", AuditEventType.GW_CONNECTION_MODE_CHANGE, AuditOutcome.Success, oldConnectionMode);
                }
                else
                {
                    AuditLog.WriteEvent("admin", AuditEventType.GW_CONNECTION_MODE_CHANGE, AuditOutcome.Failure, oldConnectionMode);
                }
            }
            // Reasons is None on this path whether persistence succeeded or failed. Only
            // ResultCode tells them apart.
            return new ProxyConnectionSetup
            {
                ResultCode = response ? ResultCode.Success : ResultCode.Failure,
                Reasons = Reasons.None
            };
        }

        /// <summary>
        /// Builds the model for display without persisting it. If nothing is stored, a Direct model
        /// is returned. AutoDetectProxy is filled whenever the system reports a default proxy,
        /// whatever the type.
        /// </summary>
        public ConnectionModel GetGatewayConnectionModel()
        {
            var connectionModel = this._gatewayDataAccess.GetGatewayConnectionModel();
            if (connectionModel == null)
            {
                connectionModel = new ConnectionModel();
                connectionModel.Type = DORDALIXConnectionType.Direct;
            }
            var currentProxySettings = SyreVo.Service.Gateway.Helpers.DefaultProxyHelper.GetDefaultProxy();
            if (currentProxySettings.Address != null)
            {
                connectionModel.AutoDetectProxy = new AutoDetectProxy();
                connectionModel.AutoDetectProxy.Host = currentProxySettings.Address.Host;
                connectionModel.AutoDetectProxy.Port = currentProxySettings.Address.Port;
            }
            // Only AutoDetect models get their Proxy host and port replaced by the live system
            // values. Existing credentials in Proxy are kept.
            if (connectionModel.Type == DORDALIXConnectionType.AutoDetect && currentProxySettings.Address != null)
            {
                if (connectionModel.Proxy != null)
                {
                    connectionModel.Proxy.Host = currentProxySettings.Address.Host;
                    connectionModel.Proxy.Port = currentProxySettings.Address.Port;
                }
                else
                {
                    connectionModel.Proxy = new ProxyInformation();
                    connectionModel.Proxy.Host = currentProxySettings.Address.Host;
                    connectionModel.Proxy.Port = currentProxySettings.Address.Port;
                }
            }
            return connectionModel;
        }

        public bool CreateGWJobs(JobType jobType, string jobId)
        {
            return this._gatewayDataAccess.CreateGWJobs(jobType, jobId);
        }

        public bool DeletGWJob(string jobId)
        {
            return this._gatewayDataAccess.DeletGWJob(jobId);
        }


        /// <summary>
        /// Returns false without any remote call when no gateway is stored. Otherwise it returns
        /// the result of the config update post.
        /// </summary>
        public async Task<bool> PostAgentConfig(AgentConfiguration config)
        {
            bool bRes = false;

            GatewaySettingsInfo gatewaySettingsInfo = _gatewayDataAccess.GetGatewayInfo();
            if (gatewaySettingsInfo != null)
            {
                AgentConfigUpdateRequest configReq = CreateConfigUpdateRequest(config, gatewaySettingsInfo);

                var proxy = this.GetProxy();
                IKFSGWClient dordalixClient = KFSGWClient.Create(gatewaySettingsInfo.DeviceRestURL);
                dordalixClient.UpdateAccessTokenCallback = this.UpdateAccessToken;

                AccessTokenRequest accessTokenRequest = CreateAccessTokenRequest(gatewaySettingsInfo.AgentId, CLIENT_REF, TokenGrantType.refresh_token, null, null, null, gatewaySettingsInfo.RefreshToken);

                bRes = await dordalixClient.PostAgentConfigUpdate(configReq, accessTokenRequest, null, proxy);
            }

            return bRes;
        }

        /// <summary>
        /// Reads the agent's current settings from the remote service, changes only task execution
        /// and posts them back, so other remote agent settings are sent back as read. Exceptions
        /// from either remote call reach the caller.
        /// </summary>
        public async Task<bool> PostReservedTaskConfig(ReservedTaskConfiguration parameters)
        {
            GatewaySettingsInfo gatewaySettingsInfo = _gatewayDataAccess.GetGatewayInfo();
            if (gatewaySettingsInfo == null)
            {
                return false;
            }

            var proxy = this.GetProxy();
            IKFSGWClient dordalixClient = KFSGWClient.Create(gatewaySettingsInfo.DeviceRestURL);
            dordalixClient.UpdateAccessTokenCallback = this.UpdateAccessToken;
            AccessTokenRequest accessTokenRequest = CreateAccessTokenRequest(gatewaySettingsInfo.AgentId, CLIENT_REF, TokenGrantType.refresh_token, null, null, null, gatewaySettingsInfo.RefreshToken);
            var remotAgentSetting = (await dordalixClient.GetAgent(gatewaySettingsInfo.AgentId, accessTokenRequest, proxy)).AgentDetails.AgentConfiguration.AgentSetting;
            // On when the reserved-task configuration is enabled, Off otherwise.
            remotAgentSetting.taskExecution = parameters.IsEnabled ? OnOffType.On : OnOffType.Off;

            AgentConfiguration desiredAgentConfiguration = new AgentConfiguration()
            {
                AgentSetting = remotAgentSetting
            };

            AgentConfigUpdateRequest configReq = CreateConfigUpdateRequest(desiredAgentConfiguration, gatewaySettingsInfo);

            return await dordalixClient.PostAgentConfigUpdate(configReq, accessTokenRequest, null, proxy);
        }
        
        /// <summary>
        /// Rebuilds the agent model and re-posts it in "update-only" mode. With secure mode on and
        /// anonymization enabled, network information is replaced with placeholder text. Otherwise
        /// the network information is posted as ConstructAgentModel builds it. Failures are logged
        /// at debug level and returned as false.
        /// </summary>
        public async Task<bool> PostGatewayInfoAnonymizationConfig(GatewayInfoAnonymizationConfiguration parameters)
        {
            GatewaySettingsInfo gatewaySettingsInfo = _gatewayDataAccess.GetGatewayInfo();
            if (gatewaySettingsInfo == null)
            {
                return false;
            }

            var proxy = this.GetProxy();
            IKFSGWClient dordalixClient = KFSGWClient.Create(gatewaySettingsInfo.DeviceRestURL);
            dordalixClient.UpdateAccessTokenCallback = this.UpdateAccessToken;
            AccessTokenRequest accessTokenRequest = CreateAccessTokenRequest(gatewaySettingsInfo.AgentId, CLIENT_REF, TokenGrantType.refresh_token, null, null, null, gatewaySettingsInfo.RefreshToken);
   
            AgentRegistrationRequest agent = await ConstructAgentModel(ConnectionMode.Normal, gatewaySettingsInfo.Description, null);

            // Uses the flag from the incoming parameters rather than the stored configuration, so
            // the new setting decides what is posted.
            if(IsSecureMode && parameters.IsEnabled == true)
            {
                agent.AgentDetails.AgentProperties.NetworkInformation = new NetworkInformation
                {
                    HostName = "********",
                    IPV4 = new IPV4
                    {
                        IPAddress = "********",
                        DefaultGateway = "********",
                        SubNetMask = "********"
                    }
                };
            }

            // Keeps the update aimed at the stored registration instead of any id the constructed
            // model carries.
            agent.AgentDetails.AgentId = gatewaySettingsInfo.AgentId;

            bool resultSuccess;
            try
            {
                resultSuccess = await dordalixClient.PostAgent(agent, accessTokenRequest, "update-only", proxy);
                _logger.LogDebug($"GatewayService.PostGatewayInfoAnonymizationConfig(): The response returned by POST Agent API is {resultSuccess} for agentId:{agent.AgentDetails.AgentId}");
            }
            catch (Exception ex)
            {
                resultSuccess = false;
                _logger.LogDebug($"GatewayService.PostGatewayInfoAnonymizationConfig(): there was an exception while executing PostAgent(), ex: {ex}");
            }

            return resultSuccess;
        }

        /// <summary>
        /// Wraps one agent configuration in a single-entry update request whose item list names
        /// only the non-null sections. For example, in secure mode a config with AgentSetting,
        /// DiscoverySetting and LogSubmission yields [AgentSetting, LogSubmission].
        /// </summary>
        private AgentConfigUpdateRequest CreateConfigUpdateRequest(AgentConfiguration config, GatewaySettingsInfo gatewaySettingsInfo)
        {

            // The caller's config object is modified here, so its DiscoverySetting and
            // XMPPSettings stay null after the call.
            if (IsSecureMode)
            {
                _logger.LogDebug("PostAgentConfig: Secure mode enabled, skip some settings");
                config.DiscoverySetting = null;
                config.XMPPSettings = null;
            }

            // The list order follows the checks below, and an all-null config yields an empty
            // update list.
            List<UpdateItemType> itemTypeList = new List<UpdateItemType>();
            if(config.AgentSetting != null)
            {
                itemTypeList.Add(UpdateItemType.AgentSetting);
            }
            if (config.CustomizationSetting != null)
            {
                itemTypeList.Add(UpdateItemType.CustomizationSetting);
            }
            if (config.XMPPSettings != null)
            {
                itemTypeList.Add(UpdateItemType.XmppSetting);
            }
            if (config.DiscoverySetting != null)
            {
                itemTypeList.Add(UpdateItemType.DiscoverySetting);
            }
            if (config.LogSubmission != null)
            {
                itemTypeList.Add(UpdateItemType.LogSubmission);

            }
            var configReq = new AgentConfigUpdateRequest()
            {
                AgentConfigUpdate = new List<AgentConfigUpdate>() {
                    new AgentConfigUpdate(){
                        // The update list and the agent entry describe the same config, so the
                        // item types always match the sections actually sent.
                        UpdateList = new
                            UpdateListEntry()
                                {
                                    Update = itemTypeList
                                },
                            Agent = new AgentConfigUpdateEntry()
                            {
                                AgentId = gatewaySettingsInfo.AgentId,
                                AgentConfiguration = config
                            }
                    }
                }
            };
            return configReq;
        }

        /// <summary>
        /// Bundles the stored device URL, a refresh-token request and the token callback so callers
        /// can make their own authenticated requests. It must be called after registration, since
        /// the stored info is used without a null branch.
        /// </summary>
        public ClientRequestSettings GetClientRequestSettings()
        {
            GatewaySettingsInfo gatewaySettingsInfo = _gatewayDataAccess.GetGatewayInfo();
            AccessTokenRequest accessTokenRequest = this.CreateAccessTokenRequest(gatewaySettingsInfo.AgentId, CLIENT_REF, TokenGrantType.refresh_token, null, null, null, gatewaySettingsInfo.RefreshToken);

            return new ClientRequestSettings { DeviceRestUrl = gatewaySettingsInfo.DeviceRestURL, AccessTokenRequest = accessTokenRequest, UpdateAccessTokenCallback = this.UpdateAccessToken };
        }
    }
}
