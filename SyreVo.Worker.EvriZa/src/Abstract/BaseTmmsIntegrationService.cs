/*
 * Holds the shared setup for services that call a device gateway client over REST. The data-access
 * objects and the logger are resolved from the IoC container lazily, on first use, while the
 * gateway service is resolved as soon as an instance is constructed. Each Init overload stores
 * request settings and a proxy, then builds a client for the settings' device REST URL and hooks
 * up its access-token callback so that new tokens are written through the gateway data access.
 * Init must succeed before GetRegisteredDeviceGroup is called, because that method reads the
 * client, settings and proxy that Init sets.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.Abstract;
using SyreVo.Utility.Communication.Proxy;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.DistinguishableLogging;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.Communication.Abstract;
using SyreVo.Utility.Communication;
using System;
using System.Threading.Tasks;

namespace SyreVo.Worker.EvriZa.Services.Abstract
{
    /// <summary>
    /// Base service for tmms integration
    /// Contain operations to similar methods in child classes
    /// </summary>
    public abstract class BaseTmmsIntegrationService
    {

        #region lazys
        /// <summary>
        /// Lazy instance for IDeviceDatAccess interface
        /// </summary>
        private readonly Lazy<IDeviceDataAccess> _obrovikLazyDeviceDataAccess = IoC.Instance().GetLazy<IDeviceDataAccess>();

        /// <summary>
        /// Lazy instance for IDeviceDatAccess interface
        /// </summary>
        private readonly Lazy<SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess> _lazyDeviceDataAccess =
            IoC.Instance().GetLazy<SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess>();

        /// <summary>
        /// Lazy instance for IDeviceRegistrationDataAccess interface
        /// </summary>
        private readonly Lazy<SyreVo.DataAccess.Data.Abstract.IDeviceRegistrationDataAccess> _lazyDeviceRegistrationDataAccess =
           IoC.Instance().GetLazy<SyreVo.DataAccess.Data.Abstract.IDeviceRegistrationDataAccess>();

        /// <summary>
        /// Lazy instance interface for ITmmsIntegrationDataAccess
        /// </summary>
        private readonly Lazy<SyreVo.DataAccess.Data.Abstract.ITmmsIntegrationDataAccess> _lazydataAccess = IoC.Instance().GetLazy<SyreVo.DataAccess.Data.Abstract.ITmmsIntegrationDataAccess>();
      
        /// <summary>
        /// Lazy instance interface for IGatewayDataAccess
        /// </summary>
        private readonly Lazy<SyreVo.DataAccess.Data.Abstract.IGatewayDataAccess> _gtwLazyDataAccess = IoC.Instance().GetLazy<SyreVo.DataAccess.Data.Abstract.IGatewayDataAccess>();

        /// <summary>
        /// Lazy instance for BaseTmmsIntegrationService logger interface
        /// </summary>
        private readonly Lazy<ILogger<BaseTmmsIntegrationService>> _lazyLogger =
          IoC.Instance().GetLazy<ILogger<BaseTmmsIntegrationService>>();
        #endregion

        /// <summary>
        /// Database access instance of obrovik base
        /// </summary>
        protected IDeviceDataAccess _obrovikDeviceDataAccess => _obrovikLazyDeviceDataAccess.Value;

        /// <summary>
        /// Device database access instance
        /// </summary>
        protected SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess _deviceDataAccess => _lazyDeviceDataAccess.Value;

        /// <summary>
        /// Device registration database access instance
        /// </summary>
        protected SyreVo.DataAccess.Data.Abstract.IDeviceRegistrationDataAccess _deviceRegistrationDataAccess => _lazyDeviceRegistrationDataAccess.Value;

        /// <summary>
        /// IP-Printer Agent Database access instance
        /// </summary>
        protected SyreVo.DataAccess.Data.Abstract.ITmmsIntegrationDataAccess _dataAccess => _lazydataAccess.Value;

        /// <summary>
        /// IP-Printer Agent Database access instance
        /// </summary>
        protected SyreVo.DataAccess.Data.Abstract.IGatewayDataAccess _gtwDataAccess => _gtwLazyDataAccess.Value;

        /// <summary>
        /// The IGatewayService instance
        /// </summary>
        protected IGatewayService _gatewayService = IoC.Instance().Get<IGatewayService>();

        /// <summary>
        /// IP-Printer Agent name
        /// Pc agent reference
        /// </summary>
        public const string CLIENT_REF = "PC_AGENT";

        /// <summary>
        /// Set by Init and read by every client call: DeviceRestUrl picks the client endpoint and
        /// AccessTokenRequest is passed with each request.
        /// </summary>
        protected ClientRequestSettings _settings;
        protected GWProxy _proxy;
        /// <summary>
        /// Unset until the first successful Init, and replaced by a new client on every later
        /// successful Init.
        /// </summary>
        protected IKFSGWClient _clinet;
        private ILogger<BaseTmmsIntegrationService> _logger => _lazyLogger.Value;

        public BaseTmmsIntegrationService () { }
        
        /// <summary>
        /// Pulls settings and proxy from the gateway service. If settings come back null, _settings
        /// becomes null and false is returned, while _proxy and _clinet keep whatever an earlier
        /// Init left in them.
        /// </summary>
        public bool Init()
        {
            _settings = _gatewayService.GetClientRequestSettings();

            if (_settings == null)
            {
                _logger.DistinguishableDordalixLogging("Init() No agent found in data base");
                _logger.LogDebug("Init(): No agent found in data base");
                return false;
            }


            // The proxy is fetched only after settings are known to exist, so a failed Init does
            // not touch it.
            _proxy = _gatewayService.GetProxy();

            // The client is rebuilt from the new URL each time, so a changed DeviceRestUrl takes
            // effect on the next Init.
            InitClient(_settings.DeviceRestUrl);

            return true;
        }

        /// <summary>
        /// Same flow as Init(), but with caller-supplied settings and proxy, so the gateway service
        /// is not asked for either. Only settings are checked; a null proxy is stored as given.
        /// </summary>
        public bool Init(ClientRequestSettings settings, GWProxy proxy )
        {
            _settings = settings;

            if (_settings == null)
            {
                _logger.DistinguishableDordalixLogging("Init() No agent found in data base");
                _logger.LogDebug("Init() No agent found in data base");
                return false;
            }

            _proxy = proxy;

            InitClient(_settings.DeviceRestUrl);

            return true;
        }

        /// <summary>
        /// Asks the gateway client for the device and walks the nested registration data down to
        /// its group name. Returns null when any link in that chain is null and also when the call
        /// throws, so callers cannot tell a missing group from a failed request.
        /// </summary>
        public async Task<string> GetRegisteredDeviceGroup(string deviceId)
        {
            try
            {
                string groupName = (await _clinet.GetDevice(deviceId, _settings.AccessTokenRequest, _proxy))?.DeviceInfoForRegistration?.DeviceConfiguration?.GroupInformation?.GroupName;
                // The device ID is hashed with LogProtector before it goes into the log; the group
                // name is written as is.
                _logger.LogDebug("GetRegisteredDeviceGroup(): Group name for device '" + LogProtector.Hash(deviceId) + "' = '" + groupName + "'");
                return groupName;
            }
            catch (Exception e)
            {
                _logger.LogError("GetRegisteredDeviceGroup(): Device ID = " + LogProtector.Hash(deviceId) + ". Exception occurred during getting device group: " + e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Converts a nullable long for derived services. Null gives 0, and any value outside
        /// 0..4294967295 is logged and also gives 0; for example, -1 and 4294967296 both return 0,
        /// while 42 returns 42.
        /// </summary>
        protected uint LongToUInt32(long? num)
        {
            try
            {
                return num!=null ? Convert.ToUInt32(num) : 0;
            }
            catch (OverflowException e)
            {
                _logger.LogError(string.Format("LongToUint() overflow exception, value = {0}, ex [{1}]", num, e));
                return 0;
            }
            catch (Exception e)
            {

                _logger.LogError(string.Format("LongToUint() handled exception on convertation, value = {0}, ex [{1}]", num, e));
                return 0;
            }
        }

        /// <summary>
        /// Used by both Init overloads once settings are stored; it creates the client and then
        /// registers the token callback on it.
        /// </summary>
        private void InitClient(string deviceRestUrl)
        {            
            _clinet = KFSGWClient.Create(deviceRestUrl);       
       
            _clinet.UpdateAccessTokenCallback = UpdateAccessToken;
        }

        /// <summary>
        /// Invoked by the client through UpdateAccessTokenCallback. It persists the token through
        /// the gateway data access only; the _settings object already held in memory is not changed
        /// here.
        /// </summary>
        private void UpdateAccessToken(string accessToken)
        {
            _logger.LogDebug("UpdateAccessToken(): update access token");
            _gtwDataAccess.UpdateAccessToken(accessToken);
        }
    }
}
