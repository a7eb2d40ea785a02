/*
 * Builds device registration and configuration requests from locally stored device data and sends
 * them through the client inherited from BaseTmmsIntegrationService. Post and Update both go
 * through PostDeviceProperties. It loads the registration data, picks a token request and mode in
 * CreateAccessTokensForPostDevice, and assembles the payload with ConstructPostDeviceModel and its
 * Construct* helpers. It then masks network details when IsSecureMode is on and posts the result.
 * PostDeviceConfiguration sends SNMP and web service connection settings on its own and is skipped
 * in secure mode. Static dictionaries translate local enums and language names, and errors are
 * logged and turned into status values rather than rethrown.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.Device.OptionalsFunctions;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;
using OBROVIK.Utility.DomainModel.HyPASApplications;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.AccessToken;
using SyreVo.Utility.DomainModel.AccessToken.Enum;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.TmmsIntegration;
using SyreVo.Worker.EvriZa.Services.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TMMSHttpInterface = SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using InputInformation = SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.InputInformation;
using VersionInformation = SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.VersionInformation;
using CommunicationSetting = SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.CommunicationSetting;
using DeviceCapability = SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.DeviceCapability;


namespace SyreVo.Worker.EvriZa.Services
{
    /// <summary>
    /// Implements ITmmsIntegrationLegacyDeviceService on top of BaseTmmsIntegrationService. The
    /// data access objects, gateway service, client, settings and proxy used below are not declared
    /// here; they come from the base type. This class keeps no per-call state of its own: besides
    /// the static lookup tables it holds only the lazily resolved logger.
    /// </summary>
    internal sealed class TmmsIntegrationDeviceService : BaseTmmsIntegrationService, ITmmsIntegrationLegacyDeviceService
    {
        /// <summary>
        /// The logger is resolved from the IoC container on first access rather than at
        /// construction. Every later use of _logger returns the same instance held by the Lazy.
        /// </summary>
        private readonly Lazy<ILogger<TmmsIntegrationDeviceService>> _lazyLogger = IoC.Instance().GetLazy<ILogger<TmmsIntegrationDeviceService>>();

        private ILogger<TmmsIntegrationDeviceService> _logger => _lazyLogger.Value;

        /// <summary>
        /// Maps the display language text reported by the device to DisplayLanguage. Lookup uses
        /// the default case-sensitive string comparer, so a key must match exactly, including
        /// spacing and parentheses as in "Portuguese (Brazil)". A name absent from the table leaves
        /// DisplayLanguage unset in ConstructPostDeviceModel instead of failing the request.
        /// </summary>
        private static readonly Dictionary<string, DisplayLanguage> _languages = new Dictionary<string, DisplayLanguage>
        {
            { "English", DisplayLanguage.English },
            { "Russian", DisplayLanguage.Russian },
            { "Dutch", DisplayLanguage.Dutch },
            { "French", DisplayLanguage.French },
            { "Spanish", DisplayLanguage.Spanish },
            { "Hungarian", DisplayLanguage.Hungarian },
            { "Italian", DisplayLanguage.Italian },
            { "Danish", DisplayLanguage.Danish },
            { "Swedish", DisplayLanguage.Swedish },
            { "Norwegian", DisplayLanguage.Norwegian },
            { "German", DisplayLanguage.German },
            { "Portuguese (Brazil)", DisplayLanguage.PortugueseBr },
            { "Japanese", DisplayLanguage.Japanese },
            { "Romanian", DisplayLanguage.Romanian },
            { "Thai", DisplayLanguage.Thai },
            { "Greek", DisplayLanguage.Greek },
            { "Polish", DisplayLanguage.Polish },
            { "Turkish", DisplayLanguage.Turkish },
            { "Hindi", DisplayLanguage.Hindi },
            { "Portuguese", DisplayLanguage.Portuguese },
            { "Finnish", DisplayLanguage.Finnish },
            { "Lithuanian", DisplayLanguage.Lituanian },
            { "Czech", DisplayLanguage.Czech },
            { "Korean", DisplayLanguage.Korean },
            { "Simplified Chinese", DisplayLanguage.SimplifiedChinese },
            { "Traditional Chinese", DisplayLanguage.TraditionalChinese },
            { "Arabic", DisplayLanguage.Arabic },
            { "Hebrew", DisplayLanguage.Hebrew },
            { "Catalonian(Catalan)", DisplayLanguage.CatalonianCatalan }
        };

        /// <summary>
        /// Mapping from OptionalFunctionTypes to OptionKitTypes.
        /// </summary>
        private static readonly Dictionary<OptionalFunctionType, OptionKitType> _optionFunctMapping = new Dictionary<OptionalFunctionType, OptionKitType>
        {
            { OptionalFunctionType.FaxKit, OptionKitType.FaxKit },
            { OptionalFunctionType.FaxKit2, OptionKitType.FaxKit2 },
            { OptionalFunctionType.Iva, OptionKitType.Enhanced3DKit },
            { OptionalFunctionType.CoverkViewKit, OptionKitType.CoverogViewKit },
            { OptionalFunctionType.EnhancedNetworkAddressBook, OptionKitType.EnhancedNetworkAddressBook },
            { OptionalFunctionType.OptionalLanguagePack1Installed, OptionKitType.OptionalLanguagePack1 },
            { OptionalFunctionType.OptionalLanguagePack2Installed, OptionKitType.OptionalLanguagePack2 },
            { OptionalFunctionType.OptionalLanguagePack3Installed, OptionKitType.OptionalLanguagePack3 }
        };

        /// <summary>
        /// Category mapping from HyPASCategories to ApplicationCategoryTypes.
        /// </summary>
        private static readonly Dictionary<HyPASCategory, ApplicationCategoryType> _hyPasCategoryMapping = new Dictionary<HyPASCategory, ApplicationCategoryType>
        {
            { HyPASCategory.Copy, ApplicationCategoryType.Copy },
            { HyPASCategory.Scan, ApplicationCategoryType.Scan },
            { HyPASCategory.Print, ApplicationCategoryType.Print },
            { HyPASCategory.Link, ApplicationCategoryType.Link },
            { HyPASCategory.Tool, ApplicationCategoryType.Tool },
            { HyPASCategory.Fax, ApplicationCategoryType.Fax }
        };

        /// <summary>
        /// The constructor sets nothing; every dependency is reached through inherited fields or
        /// the IoC container when a method runs.
        /// </summary>
        public TmmsIntegrationDeviceService() { }

        /// <summary>
        /// Resolved from the IoC container on every access rather than cached in a field. When
        /// true, PostDeviceConfiguration sends nothing and PostDeviceProperties masks host,
        /// location and address data before posting.
        /// </summary>
        public bool IsSecureMode => IoC.Instance().Get<IOptions<AppSettings>>().Value.IsSecureMode;

        /// <summary>
        /// Post device profile to TMMS.
        /// </summary>
        /// <param name="deviceId">Device id.</param>
        public async Task<OperationStatusInfo> Post(string deviceId, RegistrationSettings registrationSettings = null) =>
            await PostDeviceProperties(deviceId, registrationSettings);

        /// <summary>
        /// Update existing device profile on TMMS in case of change of device parameters.
        /// </summary>
        /// <param name="deviceId">Device id.</param>
        public async Task<OperationStatusInfo> Update(string deviceId) =>
            await PostDeviceProperties(deviceId, null, true);

        /// <summary>
        /// Post device communication configuration to TMMS.
        /// </summary>
        /// <param name="deviceId">Device id.</param>
        public async Task PostDeviceConfiguration(string deviceId)
        {
            // In secure mode the communication settings, which include SNMP communities, passwords
            // and user names, are not sent at all; the method completes without contacting the
            // client.
            if (IsSecureMode)
                return;

            // Any exception from reading connection parameters or from posting is logged and
            // swallowed. Awaiting this method therefore completes normally whether or not the post
            // succeeded.
            try
            {
                // Connection parameters are read fresh on each call and translated field by field
                // into the request's CommunicationSetting.
                var deviceConnectionParams = _obrovikDeviceDataAccess.GetDeviceConnectionParams(deviceId);
                // Booleans become OnOffType On or Off, and each two-way choice names one case and
                // sends the other for any other value. AdministratorLogin maps to Admin and every
                // other mode to Local. A false v1/v2 flag means V3, SHA versus Md5 covers any
                // other method, and AES versus Des covers any other cipher.
                var communicationSetting = new CommunicationSetting()
                {
                    PrintPort = deviceConnectionParams.TcpPort,
                    SNMPTimeout = deviceConnectionParams.SnmpTimeout,
                    SNMPRetries = deviceConnectionParams.SnmpRetries,
                    WSUseSSL = deviceConnectionParams.IsUseSSL ? OnOffType.On : OnOffType.Off,
                    WSAuthenticationType = deviceConnectionParams.AuthenticationType == AuthenticateModeValues.AdministratorLogin ? SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum.WSAuthenticationType.Admin : SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum.WSAuthenticationType.Local,
                    SNMPProtocolModeType = deviceConnectionParams.IsUseSnmpv1v2 ? SNMPProtocolModeType.V1V2 : SNMPProtocolModeType.V3,
                    SNMPReadCommunity = deviceConnectionParams.ReadCommunity,
                    SNMPWriteCommunity = deviceConnectionParams.WriteCommunity,
                    WSUserName = deviceConnectionParams.LoginUserName,
                    WSPassword = deviceConnectionParams.LoginPassword,
                    SNMPUsername = deviceConnectionParams.SnmpV3UserName,
                    SNMPPassword = deviceConnectionParams.SnmpV3Password,
                    SNMPAuthentication = deviceConnectionParams.SnmpV3Authentycation ? OnOffType.On : OnOffType.Off,
                    SNMPAuthenticationType = deviceConnectionParams.SnmpV3AuthentycationMethod == AuthProtocol.SHA ? SNMPAuthenticationType.Sha : SNMPAuthenticationType.Md5,
                    SNMPPrivacy = deviceConnectionParams.SnmpV3IsEncryption ? OnOffType.On : OnOffType.Off,
                    SNMPPrivacyType = deviceConnectionParams.SnmpV3EncryptionType == PrivProtocol.AES ? SNMPPrivacyType.Aes : SNMPPrivacyType.Des,
                    CommandCenterPassword = deviceConnectionParams.CommandCenterPassword,
                    SNMPContext = deviceConnectionParams.SnmpV3ContextName
                };

                // The request carries exactly one device entry and an update list naming only
                // DeviceConfiguration, so only that section is marked for update for this device.
                var deviceConfigRequest = new DeviceConfigUpdateRequest()
                {
                    UpdateList = new DeviceConfigUpdate()
                    {
                        UpdateList = new TMMSHttpInterface.UpdateListEntry()
                        {
                            Update = new List<TMMSHttpInterface.Enum.UpdateItemType> { TMMSHttpInterface.Enum.UpdateItemType.DeviceConfiguration }
                        },
                        DeviceListEntry = new List<DeviceListEntry>()
                        {
                            new DeviceListEntry()
                            {
                                // The device id passed in is used directly as the entry key; it is
                                // not compared with anything in the loaded connection parameters.
                                DeviceId = deviceId,
                                DeviceConfiguration = new SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.DeviceConfiguration
                                {
                                    CommunicationSetting = communicationSetting
                                }
                            }
                        }
                    }
                };

                // The token request comes from _settings, not from
                // CreateAccessTokensForPostDevice, so this call uses the common settings and never
                // the device's individual tokens.
                await _clinet.PostDeviceConfigUpdate(deviceConfigRequest, _settings.AccessTokenRequest, _proxy);
            }
            catch (Exception ex)
            {
                // Only a hash of the device id is written to the log through LogProtector.Hash, as
                // in the other log lines of this class.
                _logger.SecureLogError(ex, $"PostDeviceConfiguration(): Device ID = {LogProtector.Hash(deviceId)}. Exception occurred during posting device configuration");
            }
        }

        /// <summary>
        /// Post or update device properties to TMMS.
        /// </summary>
        /// <param name="deviceId">Device id.</param>
        /// <param name="updateOnly">Only update device in TMMS (default: false)</param>
        private async Task<OperationStatusInfo> PostDeviceProperties(string deviceId, RegistrationSettings registrationSettings = null, bool updateOnly = false)
        {
            // Returns the client's status on success. It returns NotAccessible when no
            // registration data exists for the device, and OtherErrors when any later step throws,
            // whether token selection, request construction or posting.
            try
            {
                // BaseInfo is dereferenced by every Construct* helper, so both the record and its
                // BaseInfo are checked before any other work.
                var device = _deviceRegistrationDataAccess.GetDataToRegisterDevice(deviceId);
                if (device == null || device.BaseInfo == null)
                {
                    // The missing-data case is logged as an error and reported as NotAccessible
                    // without contacting the client.
                    _logger.LogError("PostDeviceProperties(): Cannot create request: device properties can't be obtained for device " + LogProtector.Hash(deviceId));

                    return OperationStatusInfo.NotAccessible;
                }

                // Token selection runs only after the device check passes. The second value is the
                // device's stored access token, and it is non-null only on the update path when
                // individual tokens exist.
                var (accessTokenRequest, deviceAccessToken) = CreateAccessTokensForPostDevice(deviceId, registrationSettings, updateOnly);
                // The mode string follows the chosen grant. Update yields "update-only". Otherwise
                // a Password grant, set when manager credentials were given, yields "full". Any
                // other grant, such as AuthorizationCode from an access code alone or the common
                // request's own grant, yields "partial".
                var mode = updateOnly ? "update-only" : accessTokenRequest.GrantType == TokenGrantType.Password ? "full" : "partial";
                // A refresh callback is supplied in every case except a RefreshToken grant with no
                // device access token. For example, Update for a device with stored tokens gets a
                // RefreshToken grant plus its access token, so the callback is set and can store
                // tokens the client hands back. If the common request already carries a
                // RefreshToken grant and the device has no tokens, the callback is null and
                // nothing is stored per device.
                var tokenRefreshCallback = accessTokenRequest.GrantType == TokenGrantType.RefreshToken && string.IsNullOrEmpty(deviceAccessToken) ? 
                    (Action<string, string>)null 
                    : 
                    ((accessToken, refreshToken) =>
                    {
                        // Both tokens are saved together under this device id. Later Update calls
                        // read them back through GetAuthenticationTokens in
                        // CreateAccessTokensForPostDevice.
                        _deviceRegistrationDataAccess.SaveAuthenticationTokens(deviceId,
                            new AuthenticationTokens { AccessToken = accessToken, RefreshToken = refreshToken }
                        );
                    });

                // ToProtectedString is used so the token request can appear in debug logs; the raw
                // object is never written.
                _logger.LogDebug("PostDeviceProperties(): AccessTokenRequest: " + accessTokenRequest.ToProtectedString());

                // Optional functions are materialised with ToList. HyPAS applications use a
                // null-conditional, so a null application list reaches ConstructUnitConfiguration
                // as null and is handled there by its IsNullOrEmpty check.
                var optionalFunctions = _obrovikDeviceDataAccess.GetOptionalFunctions(deviceId).ToList();
                var hypasApps = _obrovikDeviceDataAccess.GetHyPASApplications(deviceId)?.ToList();
                // The model is fully built before masking, so every assignment in the secure-mode
                // block overwrites values ConstructPostDeviceModel already filled.
                var model = ConstructPostDeviceModel(device, hypasApps, optionalFunctions);
                // Masking changes only the outgoing model; the device data read above is not
                // written back.
                if (IsSecureMode)
                {
                    // Communication settings are removed from the registration payload in secure
                    // mode, in line with PostDeviceConfiguration sending nothing there.
                    if (model.DeviceInfoForRegistration?.DeviceConfiguration != null)
                        model.DeviceInfoForRegistration.DeviceConfiguration.CommunicationSetting = null;

                    if (model.DeviceInfoForRegistration?.DeviceProperties != null)
                    {
                        // The host name is replaced by a fixed mask rather than cleared, while
                        // Location is set to null. The receiver still gets a host name field but
                        // no location.
                        model.DeviceInfoForRegistration.DeviceProperties.UniqueInformation.HostName = "********";
                        model.DeviceInfoForRegistration.DeviceProperties.UniqueInformation.Location = null;
                    }

                    // The whole list from ConstructNetworkInformation is replaced by one entry
                    // with a masked host name, IPv4 address, gateway and subnet mask. IPv6,
                    // Ethernet mode, wireless LAN and Wi-Fi Direct details, including any
                    // pre-shared key, are dropped because the new entry sets none of them.
                    model.DeviceInfoForRegistration.DeviceProperties.NetworkInformation = new List<SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.NetworkInformation>()
                    {
                        new SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.NetworkInformation
                        {
                            HostName = "********",
                            IPV4 = new IPV4()
                            {
                                IPAddress = "********",
                                DefaultGateway = "********",
                                SubNetMask = "********"
                            }
                        }
                    };
                }

                // The model, token request, mode string, optional device access token and refresh
                // callback go to the client together with the inherited proxy. The returned
                // OperationStatusInfo is passed back unchanged.
                var result = await _clinet.PostDeviceWithOperationStatusInfo(model, accessTokenRequest, mode, _proxy, deviceAccessToken, tokenRefreshCallback);

                _logger.LogDebug($"PostDeviceProperties(): The post device result for device with id {LogProtector.Hash(deviceId)} is {result}. Mode = '{mode}'");

                return result;
            }
            catch (Exception ex)
            {
                // The exception is logged with SecureLogError and control falls through to return
                // OtherErrors.
                _logger.SecureLogError(ex, $"PostDeviceProperties(): Device ID = {LogProtector.Hash(deviceId)}. Exception occurred during posting device properties");
            }

            return OperationStatusInfo.OtherErrors;
        }

        /// <summary>
        /// Starts from the common token request returned by the gateway service and adjusts it in
        /// one of three ways. With registration settings it switches to AuthorizationCode using the
        /// access code, or to Password when manager credentials are present. On update without
        /// settings it switches to RefreshToken when the device has stored tokens. In all other
        /// cases the request is returned as obtained, paired with a null device token.
        /// </summary>
        private (AccessTokenRequest, string) CreateAccessTokensForPostDevice(string deviceId, RegistrationSettings registrationSettings = null, bool updateOnly = false)
        {
            var accessTokenRequest = _gatewayService.GetClientRequestSettings()?.AccessTokenRequest;

            _logger.LogDebug("CreateAccessTokensForPostDevice(): Common token request successfully obtained: " + accessTokenRequest.ToProtectedString());

            // Registration settings take precedence over updateOnly. When both are supplied, the
            // device's stored tokens are not consulted.
            if (registrationSettings != null)
            {
                _logger.LogDebug("CreateAccessTokensForPostDevice(): Authentication settings are specified. Device ID = '" + LogProtector.Hash(deviceId) + "'");

                // RefreshToken is cleared so the code grant is not combined with a refresh token
                // the common request may already carry.
                accessTokenRequest.Code = registrationSettings.AccessCode;
                accessTokenRequest.RefreshToken = null;
                accessTokenRequest.GrantType = TokenGrantType.AuthorizationCode;

                // Manager credentials override the grant set just above. The access code stays on
                // the request, but the grant becomes Password, which PostDeviceProperties reports
                // as mode "full".
                if (registrationSettings.ManagerCredentials != null)
                {
                    _logger.LogDebug("CreateAccessTokensForPostDevice(): Need to use manager login. Device ID = '" + LogProtector.Hash(deviceId) + "'");

                    accessTokenRequest.UserName = registrationSettings.ManagerCredentials.Username;
                    accessTokenRequest.Password = registrationSettings.ManagerCredentials.Password;
                    accessTokenRequest.GrantType = TokenGrantType.Password;
                }
            }
            else if (updateOnly)
            {
                _logger.LogDebug("CreateAccessTokensForPostDevice(): Try to obtain individual tokens: update only request. Device ID = '" + LogProtector.Hash(deviceId) + "'");

                // Individual tokens are the ones stored by the refresh callback built in
                // PostDeviceProperties. Without them, the update falls back to the common request
                // unchanged.
                var tokens = _deviceRegistrationDataAccess.GetAuthenticationTokens(deviceId);
                if (tokens != null)
                {
                    _logger.LogDebug("CreateAccessTokensForPostDevice(): Device has individual tokens. Device ID = '" + LogProtector.Hash(deviceId) + "'");

                    // Code is cleared so only the stored refresh token drives this grant.
                    accessTokenRequest.Code = null;
                    accessTokenRequest.RefreshToken = tokens.RefreshToken;
                    accessTokenRequest.GrantType = TokenGrantType.RefreshToken;

                    // The stored access token is returned alongside the request.
                    // PostDeviceProperties also uses its presence to decide that a refresh
                    // callback is needed.
                    return (accessTokenRequest, tokens.AccessToken);
                }
            }

            // Used both for registration settings and for the plain common request. A null second
            // value means no device-specific access token is handed to the client.
            return (accessTokenRequest, null);
        }

        /// <summary>
        /// Construct device registration request
        /// </summary>
        /// <param name="device">Device to be posted or updated</param>
        /// <returns>Device registration request</returns>
        private DeviceRegistrationRequest ConstructPostDeviceModel(DeviceRegistrationData device, List<HyPASApplication> hypasApps, List<OptionalFunction> optionalFunctions)
        {
            // Assembles the registration request from the device record, with each part of
            // DeviceProperties filled by its own helper. Parts lacking data are given defaults or
            // left null by those helpers rather than failing here.
            var deviceInfoForRegistration = new SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.DeviceInfoForRegistration()
            {
                DeviceId = device.BaseInfo.DeviceId,
                DeviceProperties = new SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.DeviceProperties()
            };

            // The device type comes from a case-insensitive comparison of the brand with a fixed
            // brand name: a match gives Mfp, and any other or null brand gives Peripheral.
            // ConstructUnitConfiguration applies the same brand test, via ToUpper, to choose its
            // simplified path.
            deviceInfoForRegistration.DeviceProperties.DeviceType = string.Equals(device.BaseInfo.BrandName, "JALROVIK", StringComparison.OrdinalIgnoreCase) ? DeviceType.Mfp : DeviceType.Peripheral;
            // Null vendor and model names become empty strings, while AbsoluteName is passed
            // through and may stay null.
            deviceInfoForRegistration.DeviceProperties.VendorName = device.BaseInfo.OemBrandName ?? string.Empty;
            deviceInfoForRegistration.DeviceProperties.ProductName = new ProductName
            {
                Name = device.BaseInfo.ModelName ?? string.Empty,
                AbsoluteName = device.BaseInfo.BaseModelName
            };
            deviceInfoForRegistration.DeviceProperties.VersionInformation = ConstructVersionInformation(device);
            deviceInfoForRegistration.DeviceProperties.UniqueInformation = ConstructUniqueInformation(device);
            deviceInfoForRegistration.DeviceProperties.NetworkInformation = ConstructNetworkInformation(device);
            deviceInfoForRegistration.DeviceProperties.DeviceCapability = ConstructDeviceCapability(device);
            // The time zone is sent as an integer in hhmm form computed by GetTimeZoneOffset, not
            // as minutes.
            deviceInfoForRegistration.DeviceProperties.TimeZone = GetTimeZoneOffset(device.BaseInfo.TimeZone);
            // Can be null when the device lacks required input or toner data. The request is still
            // built and posted without a unit configuration in that case.
            deviceInfoForRegistration.DeviceProperties.UnitConfiguration = ConstructUnitConfiguration(device, hypasApps, optionalFunctions);

            // Only a non-blank language present in _languages is set; anything else leaves the
            // property at its default.
            if (!string.IsNullOrWhiteSpace(device.BaseInfo.DisplayLanguage) && _languages.ContainsKey(device.BaseInfo.DisplayLanguage))
            {
                deviceInfoForRegistration.DeviceProperties.DisplayLanguage = _languages[device.BaseInfo.DisplayLanguage];
            }

            // Connection type mapping: USB goes to USB, both Fiery variants go to FIERY, Indirect
            // goes to OPTION_NIC, and every other value, Legacy included, goes to NETWORK.
            deviceInfoForRegistration.DeviceProperties.GatewayInformation = new GatewayInformation
            {
                GatewayConnectionType = device.BaseInfo.GwConnectionType switch { ConnectionType.USB => GatewayConnectionType.USB, ConnectionType.IndirectFiery or ConnectionType.IndirectFierySD => GatewayConnectionType.FIERY, ConnectionType.Indirect => GatewayConnectionType.OPTION_NIC, _ => GatewayConnectionType.NETWORK }
            };

            // The five supported setting categories are the same for every device and do not
            // depend on its data.
            deviceInfoForRegistration.DeviceProperties.SupporttedSettingCategory = new List<SettingCategoryInformationType>()
            {
                SettingCategoryInformationType.Communication,
                SettingCategoryInformationType.Maintenance,
                SettingCategoryInformationType.ClientLicense,
                SettingCategoryInformationType.NetworkDevice,
                SettingCategoryInformationType.InstallationOptions
            };

            var deviceModels = new DeviceRegistrationRequest { DeviceInfoForRegistration = deviceInfoForRegistration };

            return deviceModels;
        }


        /// <summary>
        /// Collects one version entry per firmware component. Most versions come straight from
        /// properties of device.Firmware; the rest are looked up by FirmwareTableType number in a
        /// JSON table stored as text on the same object. Entries whose version is null or blank are
        /// dropped. If none remain, a single Main entry with an empty version is returned, so the
        /// result is never empty.
        /// </summary>
        private List<VersionInformation> ConstructVersionInformation(DeviceRegistrationData device)
        {
            Dictionary<int, string> fwTable = null;

            // The table is parsed only when text is present. Otherwise fwTable stays null,
            // GetVersionFromTable returns null for every table-based entry, and the final filter
            // removes those entries.
            if (!string.IsNullOrEmpty(device.Firmware?.FirmwareFromTable))
            {
                try
                {
                    // The text must be a JSON object whose keys parse as integers. For example,
                    // {"20":"v1"} yields key 20, which is FirmwareTableType.Finisher3000booklet.
                    fwTable = JsonConvert.DeserializeObject<Dictionary<int, string>>(device.Firmware.FirmwareFromTable);
                }
                catch (JsonSerializationException ex)
                {
                    // Only JsonSerializationException is handled here. Any other exception type
                    // from deserialisation propagates to PostDeviceProperties, which logs it and
                    // returns OtherErrors.
                    _logger.LogError(ex, "ConstructVersionInformation(): Exception occurred during firmware table deserialization");

                    fwTable = null;
                }
            }

            // An empty or unparsable table is only logged at debug level; property-based versions
            // are still collected below.
            if (fwTable == null || fwTable.Count < 1)
            {
                _logger.LogDebug("ConstructVersionInformation(): Firmware table is empty");
            }

            // compose versions
            var versionInformation =
                new VersionInformation[]
                {
                    new VersionInformation
                    {
                        // The array order is the order sent, and the Where filter keeps it.
                        // Example: with only SystemFirmware and EngineFirmware non-blank and no
                        // table, the result is two entries, Main then Engine.
                        VersionInformationType = VersionInformationType.PackageVersionInfo,
                        Version = device.Firmware.PackageVersionInfo
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Main,
                        Version = device.Firmware.SystemFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Engine,
                        Version = device.Firmware.EngineFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Panel,
                        Version = device.Firmware.PanelFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Scanner,
                        Version = device.Firmware.ScannerFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Hightvolt,
                        Version = device.Firmware.HighVoltFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Motor,
                        Version = device.Firmware.MotorFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Sleep,
                        Version = device.Firmware.SleepFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Finisher1000,
                        Version = device.Firmware.Finisher1000Firmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Fimisher3000main,
                        Version = device.Firmware.Finisher3000MainframeFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Finisher3000sub,
                        Version = device.Firmware.Finisher3000MiddleFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Finisher300inner,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Finisher3000booklet)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Mailbox,
                        Version = device.Firmware.Mailbox3000Firmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Feeder500x2,
                        Version = device.Firmware.Feeder500Firmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Feeder3000,
                        Version = device.Firmware.Feeder3000Firmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Duplexdp1,
                        Version = device.Firmware.DocumentProcessorFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Duplexdp2,
                        Version = device.Firmware.DuplexDocumentProcessor
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.FaxSystemFirmware,
                        Version = device.Firmware.FaxFirmwarePort1
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.ECMFirmware,
                        Version = device.Firmware.FaxFirmwarePort2
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Paneloptionmsg,
                        Version = device.Firmware.OptionalLanguagesFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Paneldata,
                        Version = device.Firmware.PanelDictionaryFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.NicFirmware,
                        Version = device.Firmware.BrowserFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Colortable,
                        Version = device.Firmware.ColorFirmware1
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Colortable2,
                        Version = device.Firmware.ColorFirmware2
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Engineio,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Engineio)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Enginelsu,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Enginelsu)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Enginefuser,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Enginefuser)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Bridgeunit,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Bridgeunit)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Hangerfinisher,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Hangerfinisher)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.CopyColortable1,
                        Version = device.Firmware.ColorTable1ForCopyFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.CopyColortable2,
                        Version = device.Firmware.ColorTable2ForCopyFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Feeder500x2Ex,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Feeder500x2_ex)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Feeder3000Ex,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Feeder3000_ex)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Finisher4000main,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Fimisher4000main)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Finisher4000booklet,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Finisher4000booklet)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Finisher4000punch,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Finisher4000punch)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Pdf,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Pdf)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.OptionalCassette2,
                        Version = device.Firmware.OptionalCassette2Firmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.OptionalCassette3,
                        Version = device.Firmware.OptionalCassette3Firmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.OptionalCassette4,
                        Version = device.Firmware.OptionalCassette4Firmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Cass5,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Cass5)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Videocpu,
                        Version = GetVersionFromTable(fwTable, (int)FirmwareTableType.Videocpu)
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Ocr,
                        Version = device.Firmware.OCRFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Duplexdp3,
                        Version = device.Firmware.NicFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.FaxSystem,
                        Version = device.Firmware.FaxSystemFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Ecm,
                        Version = device.Firmware.ECMFirmware
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.ProductLinePlatform,
                        Version = device.Firmware.ProductLinePlatform
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.ExtensionServicePlatform,
                        Version = device.Firmware.ExtensionServicePlatform
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.CommonBasicApplication,
                        Version = device.Firmware.CommonBasicApp
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.SystemSettingApplication,
                        Version = device.Firmware.SystemSettingApp
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.MaintenanceApplication,
                        Version = device.Firmware.MaintenaceApp
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.CopyApplication,
                        Version = device.Firmware.CopyApp
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.PrintApplication,
                        Version = device.Firmware.PrintApp
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.SendApplication,
                        Version = device.Firmware.SendApp
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.BoxApplication,
                        Version = device.Firmware.BoxApp
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.FaxApplication,
                        Version = device.Firmware.FaxApp
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.WebPageApplication,
                        Version = device.Firmware.WebPageApp
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.AuthenticationApplication,
                        Version = device.Firmware.AUTHApp
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.PanelApplication,
                        Version = device.Firmware.PanelControlSystemApp
                    },
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.ServiceCooperationApplication,
                        Version = device.Firmware.ServiceCooperationApp
                    },
                }
                .Where(vi => !string.IsNullOrWhiteSpace(vi.Version)).ToList();

            // if no versions found - set SystemFirmware as unknown
            if (versionInformation.IsNullOrEmpty())
            {
                // Reached only when every property and table lookup was blank. It guarantees the
                // request carries at least the Main entry.
                _logger.LogDebug("ConstructVersionInformation(): VersionInformation doesn't contain any items. Set default value for MAIN version.");

                versionInformation = new List<VersionInformation>
                {
                    new VersionInformation
                    {
                        VersionInformationType = VersionInformationType.Main,
                        Version = string.Empty
                    }
                };
            }

            return versionInformation;
        }


        /// <summary>
        /// Fills the identifying fields of the device. Null serial number, MAC address and PnP id
        /// become empty strings. Location, description, equipment id and asset number are passed
        /// through and may be null.
        /// </summary>
        private UniqueInformation ConstructUniqueInformation(DeviceRegistrationData device)
        {
            // the host name should be set to the hostname of the device and not to the gw
            string hostname = string.Empty;
            // For ConnectionType.Legacy the host name is empty even when BaseInfo.HostName has a
            // value. ConstructNetworkInformation repeats the same rule so both sections agree.
            if (device.BaseInfo.GwConnectionType == ConnectionType.Legacy)
            {
                hostname = string.Empty; // The host name cannot be obtained in the legacy mode.
            }
            else
            {
                hostname = device.BaseInfo.HostName ?? string.Empty;
            }

            return new UniqueInformation
            {
                SerialNumber = device.BaseInfo.SerialNumber ?? string.Empty,
                MacAddress = device.BaseInfo.MacAddress ?? string.Empty,
                PnpId = device.BaseInfo.PnpId ?? string.Empty,
                HostName = hostname,
                Location = device.BaseInfo.SysLocation,
                Description = device.BaseInfo.Description,
                EquipmentId = device.BaseInfo.EquipmentId,
                AssetNumber = device.BaseInfo.AssetNumber
            };
        }

        /// <summary>
        /// Returns a list with exactly one entry, carrying the host name chosen by the same Legacy
        /// rule as ConstructUniqueInformation. When device.NetworkInfo exists, the entry also gets
        /// Ethernet mode, IPv4, IPv6, interface type, wireless LAN and Wi-Fi Direct data. Each
        /// absent part is logged at debug level and left unset.
        /// </summary>
        private List<SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.NetworkInformation> ConstructNetworkInformation(DeviceRegistrationData device)
        {
            // the host name should be set to the hostname of the device and not to the gw
            string hostname = string.Empty;
            if (device.BaseInfo.GwConnectionType == ConnectionType.Legacy)
            {
                hostname = string.Empty; // The host name cannot be obtained in the legacy mode.
            }
            else
            {
                hostname = device.BaseInfo.HostName ?? string.Empty;
            }

            var networkInfo = new SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.NetworkInformation
            {
                HostName = hostname
            };

            if (device.NetworkInfo != null)
            {
                // EthernetMode, and NetworkInterfaceType below, are cast to the request enums by
                // numeric value, so the two enum types must keep matching values.
                networkInfo.EtherMode = (EtherModeType?)device.NetworkInfo.EthernetMode;

                // Each nullable flag maps to three states: null stays null, true becomes On and
                // false becomes Off. An unknown setting is therefore not reported as Off.
                if (device.NetworkInfo.IpV4 != null)
                    networkInfo.IPV4 = new IPV4()
                    {
                        Protocol = device.NetworkInfo.IpV4.IsUsed == null ? (OnOffType?)null : (device.NetworkInfo.IpV4.IsUsed.Value ? OnOffType.On : OnOffType.Off),
                        DHCP = device.NetworkInfo.IpV4.Dhcp == null ? (OnOffType?)null : (device.NetworkInfo.IpV4.Dhcp.Value ? OnOffType.On : OnOffType.Off),
                        AutoIp = device.NetworkInfo.IpV4.AutoIp == null ? (OnOffType?)null : (device.NetworkInfo.IpV4.AutoIp.Value ? OnOffType.On : OnOffType.Off),
                        IPAddress = device.NetworkInfo.IpV4.IpAddress,
                        SubNetMask = device.NetworkInfo.IpV4.SubnetMask,
                        DefaultGateway = device.NetworkInfo.IpV4.DefaultGateway,
                        DomainName = device.NetworkInfo.IpV4.DomainName,
                        PrimaryDNSServer = device.NetworkInfo.IpV4.PrimaryDnsServer,
                        SecondaryDNSServer = device.NetworkInfo.IpV4.SecondaryDnsServer
                    };
                else
                    _logger.LogDebug($"ConstructNetworkInformation(): Unable to create IPV4");

                // IPv6 uses the same three-state mapping for its flags, and addresses and prefix
                // lengths are copied as they are.
                if (device.NetworkInfo.IpV6 != null)
                    networkInfo.IPV6 = new IPV6()
                    {
                        Protocol = device.NetworkInfo.IpV6.IsUsed == null ? (OnOffType?)null : (device.NetworkInfo.IpV6.IsUsed.Value ? OnOffType.On : OnOffType.Off),
                        RA = device.NetworkInfo.IpV6.Ra == null ? (OnOffType?)null : (device.NetworkInfo.IpV6.Ra.Value ? OnOffType.On : OnOffType.Off),
                        DHCP = device.NetworkInfo.IpV6.Dhcp == null ? (OnOffType?)null : (device.NetworkInfo.IpV6.Dhcp.Value ? OnOffType.On : OnOffType.Off),
                        ManualIPAddress = device.NetworkInfo.IpV6.ManualIpAddress,
                        ManualIPAddressPrefixLength = device.NetworkInfo.IpV6.ManualIpAddressPrefixLength,
                        LinkLocalIPAddress = device.NetworkInfo.IpV6.LinkLocalIpAddress,
                        StatelessIPAddress = device.NetworkInfo.IpV6.StatelessIpAddress,
                        StatelessIPAddressPrefixLength = device.NetworkInfo.IpV6.StatelessIpAddressPrefixLength,
                        StatefulIPAddress = device.NetworkInfo.IpV6.StatefulIpAddress,
                        StatefulIPAddressPrefixLength = device.NetworkInfo.IpV6.StatefulIpAddressPrefixLength,
                        DefaultGateway = device.NetworkInfo.IpV6.DefaultGateway,
                        DomainName = device.NetworkInfo.IpV6.DomainName,
                        PrimaryDNSServer = device.NetworkInfo.IpV6.PrimaryDnsServer,
                        SecondaryDNSServer = device.NetworkInfo.IpV6.SecondaryDnsServer
                    };
                else
                    _logger.LogDebug($"ConstructNetworkInformation(): Unable to create IPV6");

                networkInfo.NetworkInterfaceType = (NetworkInterfaceType?)device.NetworkInfo.NetworkInterfaceType;

                // NetworkInfo.WirelessInfo
                if (device.NetworkInfo.WirelessInfo != null && device.NetworkInfo.WirelessInfo.WirelessLanMode != null)
                {
                    // WirelessLANInformation is created only when the wireless mode flag itself is
                    // known. A null flag leaves the whole section unset.
                    networkInfo.WirelessLANInformation = new WirelessLANInformation()
                    {
                        WirelessLANMode = device.NetworkInfo.WirelessInfo.WirelessLanMode.Value ? OnOffType.On : OnOffType.Off
                    };

                    // The condition block needs all five of status, SSID, security, channel and
                    // RSSI. If any is null, only the mode is sent.
                    if (device.NetworkInfo.WirelessInfo.ConnectionStatus != null
                        && device.NetworkInfo.WirelessInfo.Ssid != null
                        && device.NetworkInfo.WirelessInfo.Security != null
                        && device.NetworkInfo.WirelessInfo.Channel != null
                        && device.NetworkInfo.WirelessInfo.Rssi != null)
                    {
                        // ConnectionStatus and Security are cast by value to the request enums,
                        // Channel is unwrapped, and RSSI is copied without unwrapping.
                        networkInfo.WirelessLANInformation.WirelessLANCondition = new WirelessLANCondition()
                        {
                            ConnectionStatus = (WirelessLANConnectionStatusType)device.NetworkInfo.WirelessInfo.ConnectionStatus.Value,
                            SSID = device.NetworkInfo.WirelessInfo.Ssid,
                            Security = (WirelessLANSecurityType)device.NetworkInfo.WirelessInfo.Security.Value,
                            Channel = device.NetworkInfo.WirelessInfo.Channel.Value,
                            rssi = device.NetworkInfo.WirelessInfo.Rssi

                        };
                    }
                    else
                        _logger.LogDebug($"ConstructNetworkInformation(): Unable to create WirelessLANCondition");
                }
                else
                    _logger.LogDebug($"ConstructNetworkInformation(): Unable to create WirelessLANInformation");

                //NetworkInfo.WiFiInfo
                if (device.NetworkInfo.WiFiInfo != null && device.NetworkInfo.WiFiInfo.WiFiDirectMode != null)
                {
                    // Wi-Fi Direct follows the same pattern. The mode needs only a known flag,
                    // while the details need all five of device name, SSID, security, pre-shared
                    // key and channel.
                    networkInfo.WifiDirectInformation = new WifiDirectInformation()
                    {
                        WifiDirectMode = device.NetworkInfo.WiFiInfo.WiFiDirectMode.Value ? OnOffType.On : OnOffType.Off
                    };

                    if (device.NetworkInfo.WiFiInfo.DeviceName != null
                        && device.NetworkInfo.WiFiInfo.Ssid != null
                        && device.NetworkInfo.WiFiInfo.Security != null
                        && device.NetworkInfo.WiFiInfo.PreSharedKey != null
                        && device.NetworkInfo.WiFiInfo.Channel != null)
                    {
                        // ConnectedClient is null rather than an empty list when the device
                        // reports no clients. The pre-shared key is copied here, but in secure
                        // mode PostDeviceProperties replaces the whole network list before
                        // posting.
                        networkInfo.WifiDirectInformation.WifiDirectConditions = new WifiDirectConditions()
                        {
                            DeviceName = device.NetworkInfo.WiFiInfo.DeviceName,
                            SSID = device.NetworkInfo.WiFiInfo.Ssid,
                            Security = (WirelessLANSecurityType)device.NetworkInfo.WiFiInfo.Security.Value,
                            PreSharedKey = device.NetworkInfo.WiFiInfo.PreSharedKey,
                            Channel = device.NetworkInfo.WiFiInfo.Channel.Value,
                            ConnectedClient = device.NetworkInfo.WiFiInfo.Clients != null && device.NetworkInfo.WiFiInfo.Clients.Count > 0 ?
                                device.NetworkInfo.WiFiInfo.Clients.Select(c => new WifiDirectConnectedClient()
                                {
                                    ClientMACAddress = c.MacAddress,
                                    ClientDeviceName = c.DeviceName
                                }).ToList()
                                : null
                        };
                    }
                    else
                        _logger.LogDebug($"ConstructNetworkInformation(): Unable to create WifiDirectConditions");
                }
                else
                    _logger.LogDebug($"ConstructNetworkInformation(): Unable to create WifiDirectInformation");
            }
            else
                _logger.LogDebug($"ConstructNetworkInformation(): Unable to fill NetworkInformation");


            return new List<SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.NetworkInformation> { networkInfo };
        }


        /// <summary>
        /// Derives the capability flags. A null IsSupportDuplex or IsColor counts as Off, because
        /// only an explicit true gives On.
        /// </summary>
        private DeviceCapability ConstructDeviceCapability(DeviceRegistrationData device)
        {
            var deviceCapability = new DeviceCapability();

            deviceCapability.DuplexSupport = device.BaseInfo.IsSupportDuplex == true ? OnOffType.On : OnOffType.Off;
            deviceCapability.ColorSupport = device.BaseInfo.IsColor == true ? OnOffType.On : OnOffType.Off;
            // A null print speed is sent as -1.
            deviceCapability.PrintSpeedBW = device.BaseInfo.PrintSpeed ?? -1;
            // The colour speed reuses the single PrintSpeed value. A colour device with PrintSpeed
            // 40 reports 40 for both speeds, while a monochrome device or a null speed gives -1
            // for colour.
            deviceCapability.PrintSpeedColor = (device.BaseInfo.IsColor == true && device.BaseInfo.PrintSpeed != null) ? device.BaseInfo.PrintSpeed : -1;
            // TdrsDevice keeps three states: null stays null, and otherwise the flag becomes On or
            // Off.
            deviceCapability.TdrsDevice = device.BaseInfo.IsTdrsDevice != null ? (device.BaseInfo.IsTdrsDevice.Value ? OnOffType.On : OnOffType.Off) : (OnOffType?)null;

            return deviceCapability;
        }

        /// <summary>
        /// Turns the time zone text into an hhmm integer: it takes the first space-separated token,
        /// splits it on colons and parses the first two parts joined together. Example: "-04:00
        /// Santiago..." gives "-04" and "00", so "-0400", which parses to -400; "+05:30 ..." gives
        /// 530. A blank value falls back to the local UTC offset, whose TimeSpan text "-05:00:00"
        /// yields -500 and "00:00:00" yields 0.
        /// </summary>
        private int GetTimeZoneOffset(string deviceTimeZone)
        {
            // device TimeZone property looks like String containing: "hh:mm [zone name]", where hh: is hours offset, mm: is minutes offset, [zone name] is a textual representation of the timezone
            // example: "-04:00 Santiago, Brazil Standard Time (Santiago,DST)"
            // so need to parse only offset to int
            var offset = !string.IsNullOrWhiteSpace(deviceTimeZone) ? deviceTimeZone.Split(' ')[0].Split(':') : TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).ToString().Split(':');
            // The length check protects the second index, so a token without a colon, or parts
            // that do not form an integer, return 0 instead of throwing.
            return offset.Length > 1 && int.TryParse(offset[0] + offset[1], out var i) ? i : 0;
        }

        /// <summary>
        /// Returns a populated UnitConfiguration or null. Devices outside the brand, or on Legacy
        /// or ThirdPartyLegacy connections, take a simplified path with a placeholder input and
        /// named toners only. Other devices need at least one named input unit and one named toner,
        /// or the method returns null. Every other section is optional: it is filled when its
        /// source yields at least one usable item, and otherwise left null with a debug log line.
        /// </summary>
        private UnitConfiguration ConstructUnitConfiguration(DeviceRegistrationData device, List<HyPASApplication> hypasApps, List<OptionalFunction> optionalFunctions)
        {
            var unitConfig = new UnitConfiguration();

            // TMMS simplified logic for ZENVIVIA devices.
            if (device.BaseInfo.BrandName?.ToUpper() != "JALROVIK" ||
                device.BaseInfo.GwConnectionType == ConnectionType.ThirdPartyLegacy ||
                device.BaseInfo.GwConnectionType == ConnectionType.Legacy)
            {
                // The brand test uses ToUpper against the same literal that
                // ConstructPostDeviceModel compares case-insensitively. A null brand also takes
                // this path, because null differs from the literal.
                _logger.LogDebug("This is an ZENVIVIA device use simplified logic");

                // This path always sends one input with empty Name and AbsoluteName, since no
                // input unit data is read for these devices.
                unitConfig.InputInformation = new List<InputInformation>()
                {
                    new InputInformation() { AbsoluteName = string.Empty, Name = string.Empty }
                };

                if (!device.Toners.IsNullOrEmpty())
                {
                    // Only toners with a non-blank name are kept, and a null MaxCapacity becomes
                    // 0. CurentTonerIndex is copied on this path but not on the full path below.
                    unitConfig.TonerInformation =
                        device.Toners.Where(toner => !string.IsNullOrWhiteSpace(toner.Name))
                        .Select(toner => new TonerConfiguration()
                        {
                            TonerType = (SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum.TonerType)toner.Type,
                            Name = toner.Name,
                            MaxCapacity = toner.MaxCapacity ?? 0,
                            CurentTonerIndex = toner.CurentTonerIndex
                        })
                        .ToList();

                    // If no named toners remain, the whole configuration is discarded and null is
                    // returned, not just the toner section.
                    if (unitConfig.TonerInformation.IsNullOrEmpty())
                    {
                        _logger.LogDebug("ConstructUnitConfiguration(): TonerInformation doesn't contain any items");
                        return null;
                    }
                }
                else
                {
                    _logger.LogDebug("ConstructUnitConfiguration(): Unable to create TonerInformation");
                    return null;
                }

                return unitConfig;
            }

            // InputOptionUnits are mandatory field
            if (!device.InputOptionUnits.IsNullOrEmpty())
            {
                // An input unit counts only when both Name and AbsoluteName are non-blank.
                // MaxCapacity is copied as is and is not required.
                unitConfig.InputInformation = device.InputOptionUnits.Where(input => !string.IsNullOrWhiteSpace(input.Name) && !string.IsNullOrWhiteSpace(input.AbsoluteName))
                    .Select(input => new InputInformation() { Name = input.Name, AbsoluteName = input.AbsoluteName, MaxCapacity = input.MaxCapacity })
                    .ToList();

                // If filtering removes every input unit, the method returns null, the same as when
                // there are no input units at all.
                if (unitConfig.InputInformation.IsNullOrEmpty())
                {
                    _logger.LogDebug("ConstructUnitConfiguration(): InputInformation doesn't contain any items");
                    return null;
                }
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create InputInformation");
                return null;
            }

            // OutputOptionUnits are optional field
            if (!device.OutputOptionUnits.IsNullOrEmpty())
            {
                // Output units use the same name filter as inputs. An empty result only clears
                // this section and does not discard the configuration.
                unitConfig.OutputOptionInformation =
                    device.OutputOptionUnits.Where(output => !string.IsNullOrWhiteSpace(output.Name) && !string.IsNullOrWhiteSpace(output.AbsoluteName))
                    .Select(output => new OutputOptionInformation() { Name = output.Name, AbsoluteName = output.AbsoluteName })
                    .ToList();

                if (unitConfig.OutputOptionInformation.IsNullOrEmpty())
                {
                    _logger.LogDebug("ConstructUnitConfiguration(): OutputOptionInformation doesn't contain any items");
                    unitConfig.OutputOptionInformation = null;
                }
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create OutputOptionInformation");
            }

            // TonerUnits are mandatory field
            if (!device.Toners.IsNullOrEmpty())
            {
                // Toner type is cast by value to the request's TonerType enum, and a null
                // MaxCapacity is sent as 0.
                unitConfig.TonerInformation =
                    device.Toners.Where(toner => !string.IsNullOrWhiteSpace(toner.Name))
                    .Select(toner => new TonerConfiguration() { TonerType = (SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum.TonerType)toner.Type, Name = toner.Name, MaxCapacity = toner.MaxCapacity ?? 0 })
                    .ToList();

                // As on the simplified path, an empty toner list after filtering discards the
                // whole configuration.
                if (unitConfig.TonerInformation.IsNullOrEmpty())
                {
                    _logger.LogDebug("ConstructUnitConfiguration(): TonerInformation doesn't contain any items");
                    return null;
                }
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create TonerInformation");
                return null;
            }

            // Set only after both mandatory sections succeeded. GetTonerInstallPattern receives
            // BaseInfo.TonerPattern and the colour flag, with a null IsColor passed as false.
            unitConfig.TonerInstallPatternInformation = device.BaseInfo.TonerPattern.GetTonerInstallPattern(device.BaseInfo.IsColor ?? false);

            // ScannerInformation is optional field
            if (!device.ScannerInfo.IsNullOrEmpty())
            {
                // A scanner entry is kept only when it has both names and a MaxCapacity value,
                // which is unwrapped into the request.
                unitConfig.ScannerInformation =
                    device.ScannerInfo.Where(scan => !string.IsNullOrWhiteSpace(scan.Name) && !string.IsNullOrWhiteSpace(scan.AbsoluteName) && scan.MaxCapacity != null)
                    .Select(scan => new ScannerInformation() { Name = scan.Name, AbsoluteName = scan.AbsoluteName, MaxCapacity = scan.MaxCapacity.Value })
                    .ToList();

                if (unitConfig.ScannerInformation.IsNullOrEmpty())
                {
                    _logger.LogDebug("ConstructUnitConfiguration(): ScannerInformation doesn't contain any items");
                    unitConfig.ScannerInformation = null;
                }
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create ScannerInformation");
            }

            // MemoryDeviceInformation is optional field
            if (device.Memory != null)
            {
                // Builds one candidate per storage kind in a fixed order: internal memory, RAM
                // disk, HDD, memory card, USB, SD card and SSD. A candidate exists only when its
                // capacity, used size and write-protect flag are all known. Every size is labelled
                // as megabytes and copied without conversion.
                var deviceInfo = new[]
                {
                    // internal memory (dynamic memory)
                    device.Memory.TotalMemory != null && device.Memory.TotalMemoryUsedSize != null && device.Memory.TotalMemoryWriteProtect != null
                        ? new MemoryDeviceInformation
                        {
                            Type = MemoryDeviceType.InternalMemory,
                            MaxSize = device.Memory.TotalMemory.Value,
                            UsedSize = device.Memory.TotalMemoryUsedSize.Value,
                            Unit = MemoryDeviceUnitType.Megabyte,
                            WriteProtect = device.Memory.TotalMemoryWriteProtect.Value ? OnOffType.On : OnOffType.Off
                        }
                        : null,

                    // RAM disk
                    device.Memory.RamDiskCapacity != null && device.Memory.RamDiskUsedSize != null && device.Memory.RamDiskWriteProtect != null
                        ? new MemoryDeviceInformation
                        {
                            Type = MemoryDeviceType.RamDisk,
                            MaxSize = device.Memory.RamDiskCapacity.Value,
                            UsedSize = device.Memory.RamDiskUsedSize.Value,
                            Unit = MemoryDeviceUnitType.Megabyte,
                            WriteProtect = device.Memory.RamDiskWriteProtect.Value ? OnOffType.On : OnOffType.Off
                        }
                        : null,

                    // HDD
                    device.Memory.HddCapacity != null && device.Memory.HddUsedSize != null && device.Memory.HddWriteProtect != null
                        ? new MemoryDeviceInformation
                        {
                            Type = MemoryDeviceType.Hdd,
                            MaxSize = device.Memory.HddCapacity.Value,
                            UsedSize = device.Memory.HddUsedSize.Value,
                            Unit = MemoryDeviceUnitType.Megabyte,
                            WriteProtect = device.Memory.HddWriteProtect.Value ? OnOffType.On : OnOffType.Off
                        }
                        : null,

                    // memory card
                    device.Memory.MemoryCardCapacity != null && device.Memory.MemoryCardUsedSize != null && device.Memory.MemoryCardWriteProtect != null
                        ? new MemoryDeviceInformation
                        {
                            Type = MemoryDeviceType.MemoryCard,
                            MaxSize = device.Memory.MemoryCardCapacity.Value,
                            UsedSize = device.Memory.MemoryCardUsedSize.Value,
                            Unit = MemoryDeviceUnitType.Megabyte,
                            WriteProtect = device.Memory.MemoryCardWriteProtect.Value ? OnOffType.On : OnOffType.Off
                        }
                        : null,

                    // USB memory
                    device.Memory.UsbCapacity != null && device.Memory.UsbUsedSize != null && device.Memory.UsbWriteProtect != null
                        ? new MemoryDeviceInformation
                        {
                            Type = MemoryDeviceType.UsbMemory,
                            MaxSize = device.Memory.UsbCapacity.Value,
                            UsedSize = device.Memory.UsbUsedSize.Value,
                            Unit = MemoryDeviceUnitType.Megabyte,
                            WriteProtect = device.Memory.UsbWriteProtect.Value ? OnOffType.On : OnOffType.Off
                        }
                        : null,

                    // SD card
                    device.Memory.SdCardCapacity != null && device.Memory.SdCardUsedSize != null && device.Memory.SdCardWriteProtect != null
                        ? new MemoryDeviceInformation
                        {
                            Type = MemoryDeviceType.SdCard,
                            MaxSize = device.Memory.SdCardCapacity.Value,
                            UsedSize = device.Memory.SdCardUsedSize.Value,
                            Unit = MemoryDeviceUnitType.Megabyte,
                            WriteProtect = device.Memory.SdCardWriteProtect.Value ? OnOffType.On : OnOffType.Off
                        }
                        : null,

                    // SSD
                    device.Memory.SsdCapacity != null && device.Memory.SsdUsedSize != null && device.Memory.SsdWriteProtect != null
                        ? new MemoryDeviceInformation
                        {
                            Type = MemoryDeviceType.Ssd,
                            MaxSize = device.Memory.SsdCapacity.Value,
                            UsedSize = device.Memory.SsdUsedSize.Value,
                            Unit = MemoryDeviceUnitType.Megabyte,
                            WriteProtect = device.Memory.SsdWriteProtect.Value ? OnOffType.On : OnOffType.Off
                        }
                        : null,
                };

                // Null candidates are removed. If none remain, the section is set to null rather
                // than sent as an empty list.
                unitConfig.MemoryDeviceInformation = deviceInfo.Where(mi => mi != null).ToList();
                if (unitConfig.MemoryDeviceInformation.IsNullOrEmpty())
                {
                    _logger.LogDebug("ConstructUnitConfiguration(): MemoryDeviceInformation doesn't contain any items");
                    unitConfig.MemoryDeviceInformation = null;
                }
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create MemoryDeviceInformation");
            }

            // Functionality details are gathered into one object, which is attached below only if
            // at least one of the checked members ends up non-null.
            var functionalityInformation = new SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.FunctionalityInformation();

            // OptionKitInformation is optional field
            if (!optionalFunctions.IsNullOrEmpty())
            {
                // Only function types present in _optionFunctMapping are reported; others are
                // skipped. Status Used becomes Applied and any other status becomes NotApplied.
                // Unlike the other sections, an empty result here stays an empty list, which is
                // non-null and still counts toward attaching FunctionalityInformation.
                functionalityInformation.OptionKitInformation = optionalFunctions.Where(of => _optionFunctMapping.ContainsKey(of.Type)).Select(of => new OptionKitInformation()
                {
                    OptionKitType = _optionFunctMapping[of.Type],
                    OptionKitStatusType = of.Status == StatusType.Used ? OptionKitStatusType.Applied : OptionKitStatusType.NotApplied
                }).ToList();
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create OptionKitInformation");
            }

            // HyPASApplicationInformation is optional field
            if (!hypasApps.IsNullOrEmpty())
            {
                // Applications need a non-blank name and id. Active maps to On and any other
                // status to Off, and program type keeps Local and Global while mapping anything
                // else to null. Nullable flags keep three states, and dates go through
                // ToDateTimeInfo only when present. Categories are filtered through
                // _hyPasCategoryMapping, and a null category list stays null.
                functionalityInformation.HYPASApplicationInformation = hypasApps.Where(hyp => !string.IsNullOrWhiteSpace(hyp.Name) && !string.IsNullOrWhiteSpace(hyp.Id))
                    .Select(hyp => new HYPASApplicationInformation()
                    {
                        Name = hyp.Name,
                        ApplicationNumber = hyp.Id,
                        Status = hyp.Status == HyPASStatus.Active ? ApplicationStatusType.On : ApplicationStatusType.Off,
                        Version = hyp.Version,
                        ProgramType = hyp.Type == HyPASProgramType.Local ? ProgramType.Local : (hyp.Type == HyPASProgramType.Global ? (ProgramType?)ProgramType.Global : null),
                        LicenseType = hyp.LicenseType,
                        ActivationKeyRequired = hyp.IsActivationKeyRequired.HasValue ? (hyp.IsActivationKeyRequired.Value ? ActivationKeyRequiredType.Required : ActivationKeyRequiredType.NotRequired) : (ActivationKeyRequiredType?)null,
                        TrialLicenseEnabled = hyp.TrialLicenseCanBeEnabled.HasValue ? (hyp.TrialLicenseCanBeEnabled.Value ? TrialLicenseEnabledType.On : TrialLicenseEnabledType.Off) : (TrialLicenseEnabledType?)null,
                        LicensedDate = hyp.LicenseDate?.ToDateTimeInfo(),
                        RemainingTrialCounts = hyp.RemainingTrialCounts,
                        ExpirationDateTrial = hyp.TrialExpirationDate?.ToDateTimeInfo(),
                        ApplicationState = hyp.StateType,
                        Manufacturer = hyp.Manufacturer,
                        ApplicationCategory = hyp.Category?.Where(c => _hyPasCategoryMapping.ContainsKey(c)).Select(c => _hyPasCategoryMapping[c]).ToList()
                    }).ToList();

                // An application list emptied by the name and id filter is cleared to null, so it
                // does not by itself attach the functionality section.
                if (functionalityInformation.HYPASApplicationInformation.IsNullOrEmpty())
                {
                    _logger.LogDebug("ConstructUnitConfiguration(): HYPASApplicationInformation doesn't contain any items");
                    functionalityInformation.HYPASApplicationInformation = null;
                }
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create HYPASApplicationInformation");
            }

            // FieryOptionInformation is optional field
            if (device.FieryInfo != null &&
                !string.IsNullOrWhiteSpace(device.FieryInfo.Name) &&
                !string.IsNullOrWhiteSpace(device.FieryInfo.AbsoluteName))
            {
                // Fiery details are sent only when the record exists and both of its names are
                // non-blank.
                functionalityInformation.FieryOptionInformation = new FieryOptionInformation
                {
                    Name = device.FieryInfo.Name,
                    AbsoluteName = device.FieryInfo.AbsoluteName
                };
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create FieryOptionInformation");
            }

            // PolicyManagerInformation is optional field
            if (!device.SupportedPolicyManagerFunctions.IsNullOrEmpty())
            {
                // Policy manager functions are cast by value with no filtering, so every listed
                // value is sent.
                functionalityInformation.PolicyManagerInformation = new PolicyManagerInformation()
                {
                    PolicyManagerInformationType = device.SupportedPolicyManagerFunctions.Select(f => (PolicyManagerFunctionType)f).ToList()
                };
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create SupportedPolicyManagerFunctions");
            }

            // EmulationInformation is optional field
            if (!device.EmulationInfo.IsNullOrEmpty())
            {
                // Emulations need a non-blank name, and the emulation number is copied as is.
                functionalityInformation.EmulationInformation =
                    device.EmulationInfo.Where(ei => !string.IsNullOrWhiteSpace(ei.Name)).Select(ei => new EmulationInformation() { Name = ei.Name, EmulationNumber = ei.EmulationNumber })
                    .ToList();

                if (functionalityInformation.EmulationInformation.IsNullOrEmpty())
                {
                    _logger.LogDebug("ConstructUnitConfiguration(): EmulationInformation doesn't contain any items");
                    functionalityInformation.EmulationInformation = null;
                }
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create EmulationInformation");
            }

            // The API version and the maximum application count are copied even when null. Either
            // one being non-null is enough on its own to attach the functionality section.
            functionalityInformation.HyPASEmbededAPIVersion = device.BaseInfo.HyPasApiVersion;

            functionalityInformation.MAXHyPASApplicationNumber = device.BaseInfo.MaxHyPasApps;

            // OptionSerialNumberInformation is optional field
            if (!device.OptionSerialNumberInfo.IsNullOrEmpty())
            {
                // Option serial numbers are not filtered, so entries with blank serial numbers are
                // still sent; the type is cast by value.
                functionalityInformation.OptionSerialNumberInformation =
                    device.OptionSerialNumberInfo.Select(sni => new OptionSerialNumberInformation()
                    {
                        OptionDeviceType = (OptionDeviceType)sni.Type,
                        SerialNumber = sni.SerialNumber
                    }).ToList();
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create OptionSerialNumberInformation");
            }

            // RemoteMaintenanceInformation is optional field
            if (!device.SupportedRemoteMaintenanceFeatures.IsNullOrEmpty())
            {
                // Explicit remote maintenance features take precedence. The defaults below apply
                // only when that list is null or empty and the device connects through
                // ConnectionType.Zenvivia.
                functionalityInformation.RemoteMaintenanceInformation = new RemoteMaintenanceInformation()
                {
                    SupportedFeature = device.SupportedRemoteMaintenanceFeatures.Select(rmf => (RemoteMaintenanceFeatureType)rmf).ToList()
                };
            }
            else if (device.BaseInfo.GwConnectionType == ConnectionType.Zenvivia)
            {
                // The default list starts with RemoteCounter and RemoteNvram.
                functionalityInformation.RemoteMaintenanceInformation = new RemoteMaintenanceInformation
                {
                    SupportedFeature = new List<RemoteMaintenanceFeatureType> { RemoteMaintenanceFeatureType.RemoteCounter, RemoteMaintenanceFeatureType.RemoteNvram }
                };

                // When SupportWsdl is true, RemoteSoftwareUpdateProgram and ServiceMode are
                // appended, giving four features in total.
                if (device.SupportWsdl)
                {
                    functionalityInformation.RemoteMaintenanceInformation.SupportedFeature.Add(RemoteMaintenanceFeatureType.RemoteSoftwareUpdateProgram);
                    functionalityInformation.RemoteMaintenanceInformation.SupportedFeature.Add(RemoteMaintenanceFeatureType.ServiceMode);
                }
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create RemoteMaintenanceInformation");
            }

            // MaxHYPASAppNumberMobile is set here but is not among the members checked next. A
            // value here alone therefore does not attach the functionality section.
            functionalityInformation.MaxHYPASAppNumberMobile = device.BaseInfo.MaxHyPasAppsForMobile;

            // The object is wrapped in a one-element list only when at least one checked member is
            // non-null; otherwise FunctionalityInformation stays unset.
            if (functionalityInformation.OptionKitInformation != null ||
                functionalityInformation.HYPASApplicationInformation != null ||
                functionalityInformation.FieryOptionInformation != null ||
                functionalityInformation.PolicyManagerInformation != null ||
                functionalityInformation.EmulationInformation != null ||
                functionalityInformation.HyPASEmbededAPIVersion != null ||
                functionalityInformation.MAXHyPASApplicationNumber != null ||
                functionalityInformation.OptionSerialNumberInformation != null ||
                functionalityInformation.RemoteMaintenanceInformation != null)

                unitConfig.FunctionalityInformation = new List<SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.FunctionalityInformation> { functionalityInformation };
            else
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create FunctionalityInformation");

            // USBDeviceInformation is optional field
            if (!device.UsbDevicesInfo.IsNullOrEmpty())
            {
                // USB device values are cast by value to USBDeviceType without filtering.
                unitConfig.USBDeviceInformation = device.UsbDevicesInfo.Select(usb => (USBDeviceType)usb).ToList();
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create USBDeviceInformation");
            }

            // DefaultUnitInformation is optional field
            if (!device.DefaultUnits.IsNullOrEmpty())
            {
                // Default units are copied with their type and serial number, unfiltered.
                unitConfig.DefaultUnitInformation = device.DefaultUnits.Select(unit => new DefaultUnitInformation() { Type = unit.DefaultUnitType, SerialNumber = unit.SerialNumber }).ToList();
            }
            else
            {
                _logger.LogDebug("ConstructUnitConfiguration(): Unable to create DefaultUnitInformation");
            }

            return unitConfig;
        }

        /// <summary>
        /// Returns the stored version for a FirmwareTableType number, or null when there is no
        /// table or no such key. A null result is later removed by the blank-version filter in
        /// ConstructVersionInformation.
        /// </summary>
        private string GetVersionFromTable(Dictionary<int, string> fwTable, int fwType)
        {
            if (fwTable == null || !fwTable.ContainsKey(fwType))
            {
                return null;
            }

            return fwTable[fwType];
        }

        /// <summary>
        /// FirmwareDetailsTableType
        /// </summary>
        private enum FirmwareDetailsTableType
        {
            /// <summary>
            /// Members carry explicit numbers, so their values do not depend on declaration order.
            /// </summary>
            ProductLinePlatform = 1,
            ExtensionServicePlatform = 2,
            CommonBasicApplication = 3,
            SystemSettingApplication = 4,
            MaintenanceApplication = 5,
            CopyApplication = 6,
            PrintApplication = 7,
            SendApplication = 8,
            BoxApplication = 9,
            FaxApplication = 10,
            WebPageApplication = 11,
            AuthenticationApplication = 12,
            PanelApplication = 13,
            ServiceCoopApplication = 14,
            PackageVersionInfo = 15,
            ExternalPrintApplication = 16,
            HomeApplication = 17

        }

        /// <summary>
        /// FirmwareTableType
        /// </summary>
        private enum FirmwareTableType
        {
            /// <summary>
            /// These numbers are the integer keys read from the deserialised firmware table.
            /// ConstructVersionInformation casts the members it needs to int before each lookup, so
            /// changing a value changes which table entry is read.
            /// </summary>
            Main = 1,
            Engine = 2,
            Panel = 3,
            Scanner = 4,
            Hightvolt = 5,
            Motor = 6,
            Sleep = 7,
            Finisher1000 = 8,
            Fimisher3000main = 9,
            Finisher3000sub = 10,
            Mailbox = 11,
            Feeder500x2 = 12,
            Feeder3000 = 13,
            Duplexdp1 = 14,
            Duplexdp2 = 15,
            Fax_port1 = 16,
            Fax_port2 = 17,
            Paneloptionmsg = 18,
            Paneldict = 19,
            Finisher3000booklet = 20,
            Colortable = 21,
            Browser = 22,
            Ksf = 23,
            Colortable2 = 24,
            Cass2 = 25,
            Cass3 = 26,
            Cass4 = 27,
            Engineio = 28,
            Enginelsu = 29,
            Enginefuser = 30,
            Bridgeunit = 31,
            Hangerfinisher = 32,
            Copy_colortable1 = 33,
            Copy_colortable2 = 34,
            Pdf = 35,
            Feeder500x2_ex = 36,
            Feeder3000_ex = 37,
            A4side = 38,
            Sidemulti = 39,
            Fimisher4000main = 40,
            Finisher4000booklet = 41,
            Finisher4000punch = 42,
            Cass5 = 43,
            Videocpu = 45,
            Ocr = 46,
            Paneldata = 47,
            Duplexdp3 = 48,
            Ecm = 49,
            Finisher300inner = 50,
            Feedercommon = 51,
            Finisher1000_3000main = 52,
            OptionalLanguage1 = 54,
            OptionalLanguage2 = 55,
            OptionalLanguage3 = 56,
            OptionalLanguage4 = 57,
            OptionalLanguage5 = 58
        }
    }
}
