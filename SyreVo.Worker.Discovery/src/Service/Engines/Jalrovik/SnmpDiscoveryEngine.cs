/*
 * Discovers one networked device over SNMP and builds a DiscoveredDeviceInfo for it, with its
 * model, controller, connection type, registration data, proxy settings and WSD connection.
 * GetInitialDeviceDataAsync tries SNMPv3 first and then SNMPv1/v2, and each attempt calls
 * DiscoverDeviceAsync. That method calls InitializeDeviceAsync to probe the device, choose a
 * controller and read its identity, then fills in firmware, status, capabilities, authentication
 * mode and description. Most reads go through one controller with an additionalParams table that
 * sets a floor on retries and timeout. Failures in non-essential reads are logged and given
 * defaults; failures in identity reads throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp;
using KDM.AccessDevice.DeviceController.Extensions;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Common.Common;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.DeviceRegistration.Enums;
using SyreVo.Worker.Discovery.Extractors;
using SyreVo.Worker.Discovery.Service.Abstract;
using SyreVo.Worker.Discovery.Service.Exceptions;
using SyreVo.Worker.Discovery.Service.Models;

namespace SyreVo.Worker.Discovery.Service.Engines.Jalrovik
{
    /// <summary>
    /// Resolves which IDeviceController talks to a device and gathers the data needed to register
    /// it. After InitializeDeviceAsync the chosen controller is passed through every later read and
    /// is returned to the caller.
    /// </summary>
    internal class SnmpDiscoveryEngine : IJalrovikDiscoveryEngine
    {
        /// <summary>
        /// Controller names given to DeviceController.GetController: JALROVIK_CONTROLLER for the
        /// first probe and for Jalrovik-brand devices, GENERIC_CONTROLLER with the brand name for
        /// every other brand.
        /// </summary>
        private const string JALROVIK_CONTROLLER = "JALROVIK";
        private const string GENERIC_CONTROLLER = "GENERIC";
        /// <summary>
        /// Used together by every GetStringPropertyAsync call in this class: at most two attempts
        /// per property, with a 100 ms pause after each failed attempt.
        /// </summary>
        private const int GET_PROPERTY_RETRIES = 2;
        private const int GET_PROPERTY_INTERVAL = 100;

        /// <summary>
        /// Resolved once per process through the shared Mib instance. CheckSnmpResponceAsync sends
        /// a single SNMP GET to this OID to see whether the device answers at all.
        /// </summary>
        private static readonly string INITIAL_OID = KDM.AccessDevice.DeviceController.Mib.Instance.GetOid("prtGeneralReset", 1);                   // INITIAL OID = PRT_GENERAL_RESET

        private readonly IDeviceDataAccess dataAccess;
        /// <summary>
        /// The logger is resolved from the IoC container on first use, not in the constructor, so
        /// building the engine does not need logging to be registered yet.
        /// </summary>
        private ILogger<SnmpDiscoveryEngine> logger => this.lazyLog.Value;
        private readonly Lazy<ILogger<SnmpDiscoveryEngine>> lazyLog = IoC.Instance().GetLazy<ILogger<SnmpDiscoveryEngine>>();

        public SnmpDiscoveryEngine(IDeviceDataAccess deviceDataAccess)
        {
            this.dataAccess = deviceDataAccess;
        }

        /// <summary>
        /// Returns a one-element device list, a DiscoveryTarget built from the final device, and
        /// the engine label ("SNMP" or "MPS") set by InitializeDeviceAsync. Each SNMP attempt runs
        /// on a clone of connectionParams with the other protocol switched off, so the caller's
        /// object is not changed. An exception from the SNMPv1/v2 attempt is swallowed when some
        /// device model is already in hand.
        /// </summary>
        public async Task<(List<DiscoveredDeviceInfo> Devices, DiscoveryTarget DiscoveryTarget, string DiscoveryEngine)> GetInitialDeviceDataAsync(IPAddress ipAddress, DeviceConnectionParams connectionParams, IReadOnlyCollection<string> deletedDeviceIds)
        {
            this.logger.SecureLogDebug($"GetInitialDeviceData(): IP: {ipAddress:secure} Device data collection started");

            IDeviceController controller = null;
            DeviceModel discoveredDevice = null;
            DeviceModel snmpv3Device = null;
            DiscoveryTarget discoveryTarget = null;
            var connectionType = ConnectionType.Direct;
            var isIB5xInstalled = false;
            var isRegistered = false;
            ProxySettings proxySettings = null;
            var wsdConnection = WsdConnection.None;
            var isDeviceSupportsManagedRegistration = false;
            ConnectionModeEnum? deviceAgentConnectionMode = null;
            string discoveryEngine = null;

            // SNMPv3 is tried first. If it fails and SNMPv1/v2 is also enabled, the code falls
            // through to the second block. If SNMPv1/v2 is not enabled, the SNMPv3 exception goes
            // straight to the caller.
            if (connectionParams.IsUseSnmpv3)
            {
                try
                {
                    // With IsUseSnmpv1v2 off on the clone, DiscoverDeviceAsync and the extractors
                    // that get the clone work only over SNMPv3. The WSD extractor gets adaptor
                    // params built from the original connectionParams.
                    var tempConnectionParams = connectionParams.Clone();
                    tempConnectionParams.IsUseSnmpv1v2 = false;
                    (discoveredDevice, controller, isRegistered, isDeviceSupportsManagedRegistration, deviceAgentConnectionMode, discoveryTarget, discoveryEngine) = await this.DiscoverDeviceAsync(ipAddress, tempConnectionParams, deletedDeviceIds);
                    (connectionType, isIB5xInstalled) = await this.GetDeviceConnectionTypeAsync(controller, ipAddress, tempConnectionParams);
                    proxySettings = await this.GetDeviceProxySettingsAsync(controller, ipAddress, discoveredDevice.ModelName, tempConnectionParams);
                    wsdConnection = this.GetDeviceWsdConnection(discoveredDevice.BaseModelName, discoveredDevice.BrandName, DiscoveryHelper.ConnectionParamsToAdaptorParams(connectionParams, ipAddress));
                }
                catch (Exception exception)
                {
                    this.logger.SecureLogError(exception, $"GetInitialDeviceData(): IP: {ipAddress:secure} Exception occurred during SNMPv3 discovery");
                    // With no fallback protocol enabled, the SNMPv3 error is final and is rethrown
                    // with its stack trace.
                    if (!connectionParams.IsUseSnmpv1v2)
                    {
                        throw;
                    }

                    // The device may already be built if a later step failed, for example the
                    // connection-type or proxy read. It is kept in snmpv3Device, and
                    // discoveredDevice is cleared so the SNMPv1/v2 block runs. If that block also
                    // fails, the SNMPv3 result is used.
                    snmpv3Device = discoveredDevice;
                    discoveredDevice = null;
                }
            }

            // Runs when SNMPv1/v2 is enabled and SNMPv3 was skipped or failed. When SNMPv3
            // succeeded, discoveredDevice is not null and this block is skipped.
            if (connectionParams.IsUseSnmpv1v2 && discoveredDevice == null)
            {
                try
                {
                    var tempConnectionParams = connectionParams.Clone();
                    tempConnectionParams.IsUseSnmpv3 = false;
                    (discoveredDevice, controller, isRegistered, isDeviceSupportsManagedRegistration, deviceAgentConnectionMode, discoveryTarget, discoveryEngine) = await this.DiscoverDeviceAsync(ipAddress, tempConnectionParams, deletedDeviceIds);
                    (connectionType, isIB5xInstalled) = await this.GetDeviceConnectionTypeAsync(controller, ipAddress, tempConnectionParams);
                    proxySettings = await this.GetDeviceProxySettingsAsync(controller, ipAddress, discoveredDevice.ModelName, tempConnectionParams);
                    wsdConnection = this.GetDeviceWsdConnection(discoveredDevice.BaseModelName, discoveredDevice.BrandName, DiscoveryHelper.ConnectionParamsToAdaptorParams(connectionParams, ipAddress));
                }
                catch (Exception exception)
                {
                    // When discovery itself succeeded but a later read threw, discoveredDevice
                    // stays set, and connectionType, proxySettings and wsdConnection keep the
                    // values they had before the failing read. Only a failure inside
                    // DiscoverDeviceAsync leaves discoveredDevice null here.
                    if (discoveredDevice == null)
                    {
                        // Falls back to the partial SNMPv3 device if there is one, or rethrows.
                        // For example, a DeviceDeletedException under SNMPv3 is caught, raised
                        // again under SNMPv1/v2, and with snmpv3Device still null it ends up
                        // rethrown here.
                        discoveredDevice = snmpv3Device ?? throw exception;
                    }
                }
            }

            // The registration type combines the registration flag and agent data from
            // InitializeDeviceAsync with the connection type from the system description.
            // GetRegistrationType shows the exact mapping.
            var registrationType = this.GetRegistrationType(isRegistered, discoveredDevice.BrandName, discoveredDevice.DeviceAgentVersion, deviceAgentConnectionMode, connectionType);

            // The cast throws InvalidCastException if the controller is any IDeviceController that
            // is not a DeviceController. The two SOAP fields set here travel with the controller
            // object placed in the result below.
            var devAdaptorParams = ((DeviceController)controller).AdaptorParams;
            devAdaptorParams.AdaptorSoapParams.IsIB5xInstalled = isIB5xInstalled;
            devAdaptorParams.AdaptorSoapParams.SerialNumber = discoveredDevice.SerialNumber;

            // IsWsdlSupported is simply the inverse of isIB5xInstalled. So a system description
            // containing "IB-50" or "IB-51" marks the device as not WSDL-capable.
            var discoveredDevices = new List<DiscoveredDeviceInfo>
            {
                new DiscoveredDeviceInfo
                {
                    Device = discoveredDevice,
                    RegistrationType = registrationType,
                    ConnectionType = connectionType,
                    IsWsdlSupported = !isIB5xInstalled,
                    IsIB5xInstalled = isIB5xInstalled,
                    IsRegistered = isRegistered,
                    IsDeviceSupportsMonitorRegistration = isDeviceSupportsManagedRegistration,
                    ProxySettings = proxySettings,
                    Controller = controller,
                    WsdConnection = wsdConnection,
                },
            };

            // Replaces the target returned by discovery with one built from the finished device.
            // This version carries HostName, which is only read in FetchInitialDeviceDataAsync,
            // after InitializeDeviceAsync has filled in its own target.
            discoveryTarget = new DiscoveryTarget
            {
                HostName = discoveredDevice.HostName,
                ModelName = discoveredDevice.ModelName,
                SerialNumber = discoveredDevice.SerialNumber,
            };
            return (discoveredDevices, discoveryTarget, discoveryEngine);
        }

        /// <summary>
        /// Proxy settings come only from DeviceProxyExtractor over the given controller. ipAddress,
        /// modelName and connectionParams are not used in the result.
        /// </summary>
        private async Task<ProxySettings> GetDeviceProxySettingsAsync(IDeviceController controller, IPAddress ipAddress, string modelName, DeviceConnectionParams connectionParams)
        {
            return await new DeviceProxyExtractor(controller).ExtractAsync();
        }

        /// <summary>
        /// Synchronous, and independent of the controller: the extractor works from the model name,
        /// brand name and adaptor params alone.
        /// </summary>
        private WsdConnection GetDeviceWsdConnection(string modelName, string brandName, AdaptorParams adaptorParams)
        {
            return new WsdConnectionExtractor(modelName, brandName, adaptorParams).Extract();
        }

        /// <summary>
        /// Classifies the device from its SNMP system description. An empty or unreadable
        /// description leaves the defaults (Direct, false).
        /// </summary>
        private async Task<(ConnectionType connectionType, bool isIB5xInstalled)> GetDeviceConnectionTypeAsync(IDeviceController controller, IPAddress ipAddress, DeviceConnectionParams connectionParams)
        {
            var additionalParams = new Hashtable();
            // SnmpTimeout is in seconds and is converted to milliseconds, then floored at 15000.
            // For example, 5 s gives 5000 ms, which becomes 15000; 20 s stays 20000. Retries are
            // floored at 3, so a setting of 1 becomes 3.
            var snmpTimeout = (int)TimeSpan.FromSeconds(connectionParams.SnmpTimeout).TotalMilliseconds;
            additionalParams["snmp-retry"] = Math.Max(3, connectionParams.SnmpRetries);
            additionalParams["snmp-timeout"] = Math.Max(15000, snmpTimeout);

            var connectionType = ConnectionType.Direct;
            var systemDescription = await this.GetStringPropertyAsync(controller, DeviceControllerProperties.DEV_SYSTEM_DESCRIPTION, additionalParams, retries: GET_PROPERTY_RETRIES, sleepTime: GET_PROPERTY_INTERVAL);

            this.logger.SecureLogDebug($"GetDeviceConnectionType: {ipAddress:secure}: System Descryption: {systemDescription:secure}");

            var isIB5xInstalled = false;

            if (!string.IsNullOrEmpty(systemDescription))
            {
                // The matches are ordinal and case-sensitive, and "Fiery" is checked first. A
                // description containing both "Fiery" and "IB-50" is therefore IndirectFierySD
                // with isIB5xInstalled false.
                if (systemDescription.Contains("Fiery"))
                {
                    connectionType = ConnectionType.IndirectFierySD;
                }
                else if (systemDescription.Contains("IB"))
                {
                    connectionType = ConnectionType.Indirect;

                    // Only reached when the description contains "IB". The IB5x flag is set only
                    // for the "IB-50" and "IB-51" substrings; any other "IB" text gives Indirect
                    // with the flag false.
                    if (systemDescription.Contains("IB-50") || systemDescription.Contains("IB-51"))
                    {
                        isIB5xInstalled = true;
                    }
                }

                this.logger.SecureLogDebug($"GetDeviceConnectionType: {ipAddress:secure}. Type: {connectionType:secure}");
            }

            return (connectionType, isIB5xInstalled);
        }

        /// <summary>
        /// Reads DeviceModel.
        /// </summary>
        /// <param name="ipAddress">IP address of the device.</param>
        /// <param name="connectionParams">Connection parameters.</param>
        /// <param name="deletedDeviceIds">Ids of deleted devices that are to be skipped.</param>
        /// <returns>Task of Tuple(DeviceModel, IDeviceController, ...)</returns>
        private async Task<(DeviceModel, IDeviceController, bool isDeviceRegistered, bool isDeviceSupportsManagedRegistration, ConnectionModeEnum? deviceAgentConnectionMode, DiscoveryTarget discoveryTarget, string discoveryEngine)> DiscoverDeviceAsync(IPAddress ipAddress, DeviceConnectionParams connectionParams, IReadOnlyCollection<string> deletedDeviceIds)
        {
            // Returns a fully populated DeviceModel, or null as the model if initialization
            // produced no device or no controller. The deleted-device check runs before any
            // further reads, so a deleted device costs no more SNMP traffic.
            this.logger.SecureLogDebug($"DiscoverDevice(): Started. IP: {ipAddress:secure}");

            DeviceModel device = null;
            var isRegistered = false;
            var isDeviceSupportsManagedRegistration = false;

            // The tuple is unpacked into locals so the flags can be returned unchanged on both the
            // success path and the null path.
            var (deviceModels, controller, isDeviceRegistered, isDeviceSupportsManagedRegistrationRes, deviceAgentConnectionModeRes, discoveryTarget, discoveryEngine) = await this.InitializeDeviceAsync(ipAddress, connectionParams);
            device = deviceModels;
            isRegistered = isDeviceRegistered;
            isDeviceSupportsManagedRegistration = isDeviceSupportsManagedRegistrationRes;
            var deviceAgentConnectionMode = deviceAgentConnectionModeRes;

            if (device != null && controller != null)
            {
                // Matches the generated DeviceId exactly against the caller's list. A match throws
                // DeviceDeletedException, and the IP and id are logged only in protected or hashed
                // form.
                if (deletedDeviceIds.Any(d => d == device.DeviceId))
                {
                    var protectedIp = SensitiveValuesProtection.GetProtectedValue(ipAddress.ToString());
                    var reason = $"IP address {protectedIp} was skipped during discovering for a device with id = {LogProtector.Hash(device.DeviceId)} has been deleted";
                    this.logger.LogDebug($"DiscoverDevice(): {reason}");
                    throw new DeviceDeletedException(reason);
                }

                // The order matters only for exceptions. The firmware and status reads, and the
                // authentication and description reads, are not wrapped, so if one throws, the
                // reads after it do not run and the whole discovery fails.
                await this.FetchBasicDeviceFirmwaresAsync(device, controller);
                await this.FetchInitialDeviceDataAsync(device, controller);
                await this.FetchDeviceCapabilitiesAsync(device, controller);
                await this.FetchAuthenticationModeAsync(device, controller);
                await this.FetchDeviceDescriptionAsync(device, controller);

                // The device records the parameters of the protocol attempt that built it, which
                // is the clone with only SNMPv3 or only SNMPv1/v2 enabled.
                device.ConnParams = connectionParams;

                this.logger.SecureLogDebug($"DiscoverDevice(): DeviceModel built for IP: {ipAddress:secure}");
                return (device, controller, isRegistered, isDeviceSupportsManagedRegistration, deviceAgentConnectionMode, discoveryTarget, discoveryEngine);
            }

            // Reached only if InitializeDeviceAsync returned a null model or controller. The
            // caller then treats the device as not discovered.
            return (null, controller, isRegistered, isDeviceSupportsManagedRegistration, deviceAgentConnectionMode, discoveryTarget, discoveryEngine);
        }

        /// <summary>
        /// Probes the device, picks the controller, and reads identity data in a fixed order:
        /// model, brand, base model, serial, MAC, OEM brand, then device-agent data. A missing
        /// model name, a missing serial on a Jalrovik device, or a null generated id throws
        /// DiscoveryException. An SNMP probe that fails throws NoDeviceConnectionException.
        /// </summary>
        private async Task<(DeviceModel deviceModel, IDeviceController controller, bool isDeviceRegistered, bool isDeviceSupportsManagedRegistration, ConnectionModeEnum? deviceAgentConnectionMode, DiscoveryTarget discoveryTarget, string discoveryEngine)> InitializeDeviceAsync(IPAddress ipAddress, DeviceConnectionParams connectionParams)
        {
            var isRegistered = false;
            var isDeviceSupportsManagedRegistration = false;
            ConnectionModeEnum? deviceAgentConnectionMode = null;
            string discoveryEngine = null;
            var discoveryTarget = new DiscoveryTarget();
            // The argument checks run before any network traffic.
            if (ipAddress is null)
            {
                throw new ArgumentNullException(nameof(ipAddress));
            }

            if (connectionParams is null)
            {
                throw new ArgumentNullException(nameof(connectionParams));
            }

            // The raw SNMP probe can also throw DeviceControllerAuthenticationException, which is
            // not caught here, so bad credentials reach the caller as that exception and not as
            // NoDeviceConnectionException.
            if (!await this.CheckSnmpResponceAsync(ipAddress, connectionParams))
            {
                var protectedIp = SensitiveValuesProtection.GetProtectedValue(ipAddress.ToString());
                throw new NoDeviceConnectionException($"Device {protectedIp} is not connected by SNMP");
            }

            // adaptorParams is shared by every controller created below. The VersionSystem value
            // written later also applies to any controller built after it.
            AdaptorParams adaptorParams = DiscoveryHelper.ConnectionParamsToAdaptorParams(connectionParams, ipAddress);
            IDeviceController controller = DeviceController.GetController(JALROVIK_CONTROLLER, adaptorParams);

            // Same floors as in GetDeviceConnectionTypeAsync: at least 3 retries and at least
            // 15000 ms timeout. This table is reused for every property read in this method.
            var additionalParams = new Hashtable();
            var snmpTimeout = (int)TimeSpan.FromSeconds(connectionParams.SnmpTimeout).TotalMilliseconds;
            additionalParams["snmp-retry"] = Math.Max(3, connectionParams.SnmpRetries);
            additionalParams["snmp-timeout"] = Math.Max(15000, snmpTimeout);

            // The model name is read through the JALROVIK controller whatever the device's brand;
            // only after the brand is known may the controller change.
            string modelName = await this.GetStringPropertyAsync(controller, DeviceControllerProperties.DEV_MODELNAME, additionalParams, retries: GET_PROPERTY_RETRIES, sleepTime: GET_PROPERTY_INTERVAL); // PRODUCT NAME
            discoveryTarget.ModelName = modelName;
            // The model name is the only identity value required for every brand, so a blank one
            // stops discovery here.
            if (string.IsNullOrWhiteSpace(modelName))
            {
                var protectedIp = SensitiveValuesProtection.GetProtectedValue(ipAddress.ToString());
                this.logger.LogError($"(InitializeDevice: {protectedIp}: Unable to add device with empty model name");
                throw new DiscoveryException($"Device {protectedIp} modelName is empty");
            }

            string brandName = await this.GetStringPropertyAsync(controller, DeviceControllerProperties.DEV_BRANDNAME, additionalParams, retries: GET_PROPERTY_RETRIES, sleepTime: GET_PROPERTY_INTERVAL);

            if (string.IsNullOrWhiteSpace(brandName))
            {
                // A blank brand is taken from the first space-separated word of the model name.
                // For example, "Acme X200 MFP" gives "Acme".
                brandName = modelName.Split(' ').FirstOrDefault();

                this.logger.SecureLogWarning($"InitializeDevice(): IP: {ipAddress:secure}. Brand name is empty. Get brand name: {brandName} from model name: {modelName}");
            }

            // Any brand that DiscoveryHelper.IsJalrovik rejects counts as a competitor device. It
            // is labelled "MPS", and its brand and model are read again through a generic
            // controller built for that brand.
            if (!DiscoveryHelper.IsJalrovik(brandName))
            {
                discoveryEngine = "MPS";
                this.logger.SecureLogDebug($"InitializeDevice: {ipAddress:secure}: Competitor: Update data: Brand Name: {brandName}, Model Name: {modelName}");

                // The generic controller replaces the JALROVIK one for all later reads. The
                // re-read brand and model overwrite the earlier values and may come back null if
                // both attempts fail.
                controller = DeviceController.GetController(GENERIC_CONTROLLER, adaptorParams, brandName);
                brandName = await this.GetStringPropertyAsync(controller, DeviceControllerProperties.DEV_BRANDNAME, additionalParams, retries: GET_PROPERTY_RETRIES, sleepTime: GET_PROPERTY_INTERVAL);
                modelName = await this.GetStringPropertyAsync(controller, DeviceControllerProperties.DEV_MODELNAME, additionalParams, retries: GET_PROPERTY_RETRIES, sleepTime: GET_PROPERTY_INTERVAL);
                discoveryTarget.ModelName = modelName;

                this.logger.SecureLogDebug($"InitializeDevice: {ipAddress:secure}: Competitor: Resulted data: Brand Name: {brandName}, Model Name: {modelName}");
            }
            else
            {
                discoveryEngine = "SNMP";
            }

            // The base model name is optional: null is kept and only affects which model-specific
            // controller is tried below.
            string basedModelName = await this.GetStringPropertyAsync(controller, DeviceControllerProperties.DEV_BASEMODELNAME, additionalParams, retries: GET_PROPERTY_RETRIES, sleepTime: GET_PROPERTY_INTERVAL); // Base model name

            if (DiscoveryHelper.IsJalrovik(brandName))
            {
                // A non-blank base model name is preferred over the model name as the key for the
                // model-specific controller. The repeated IsJalrovik test is always true inside
                // this block.
                string controllerModelName = modelName; //// Using as Controller model name

                if (DiscoveryHelper.IsJalrovik(brandName) && !string.IsNullOrWhiteSpace(basedModelName))
                {
                    controllerModelName = basedModelName;
                }

                var firmwareVersionProp = await this.GetFirmwareVersionAsync(DeviceControllerProperties.DEV_SYSTEMFIRMWARE, controller, true);
                // VersionSystem is the system firmware string after its first '.', for example
                // "A.B.C" gives "B.C". With no '.', IndexOf returns -1, so Substring(0) keeps the
                // whole string. The firmware read is vital, so an exception here ends discovery.
                adaptorParams.AdaptorSoapParams.VersionSystem = string.IsNullOrEmpty(firmwareVersionProp) ? string.Empty : firmwareVersionProp.Substring(firmwareVersionProp.IndexOf('.') + 1);
                // The model-specific controller is probed with a system firmware read. It is kept
                // only if the library does not report ERROR_UNKNOWN_MODEL; otherwise the JALROVIK
                // controller stays in use.
                var modelController = DeviceController.GetController(controllerModelName, adaptorParams);
                var requestResult = await modelController.GetPropertyAsync(DeviceControllerProperties.DEV_SYSTEMFIRMWARE, additionalParams) as RequestResult;
                if (requestResult.getError() == RequestResult.ERROR_UNKNOWN_MODEL)
                {
                    this.logger.SecureLogError($"InitializeDevice: {ipAddress:secure}|{basedModelName}|{modelName}: We got an invalid model specific controller [{controllerModelName}], continue to use jalrovik-generic controller instead");
                }
                else
                {
                    controller = modelController;
                }
            }

            // The serial number is read through whichever controller was finally chosen. It is
            // required only for Jalrovik devices; competitor devices may go on with a null serial.
            var serialNumber = await this.GetStringPropertyAsync(controller, DeviceControllerProperties.DEV_SERIALNUMBER, additionalParams, retries: GET_PROPERTY_RETRIES, sleepTime: GET_PROPERTY_INTERVAL); // Serial number
            discoveryTarget.SerialNumber = serialNumber;
            if (DiscoveryHelper.IsJalrovik(brandName) && string.IsNullOrWhiteSpace(serialNumber))
            {
                var protectedIp = SensitiveValuesProtection.GetProtectedValue(ipAddress.ToString());
                this.logger.LogError($"InitializeDevice: {protectedIp}|{basedModelName}|{modelName}: Unable to add JALROVIK device with empty serial number");
                throw new DiscoveryException($"Device {protectedIp} is JALROVIK but serialNumber is empty");
            }

            // FormatMac turns null into an empty string and normalises the separators.
            // GenerateDeviceId receives this formatted value.
            var macAddress = this.FormatMac(await this.GetStringPropertyAsync(controller, DeviceControllerProperties.DEV_MACADDRESS, additionalParams, retries: GET_PROPERTY_RETRIES, sleepTime: GET_PROPERTY_INTERVAL)); // MacAddress

            string oemBrandName = null;
            try
            {
                // The OEM brand read is passed the model and brand names in a table keyed by the
                // property constant names, not the SNMP retry and timeout table. Any exception is
                // logged, and oemBrandName stays null.
                Hashtable authParams = new Hashtable();
                authParams[nameof(DeviceControllerProperties.DEV_MODELNAME)] = modelName;
                authParams[nameof(DeviceControllerProperties.DEV_BRANDNAME)] = brandName;
                var result = await controller.GetPropertyAsync(DeviceControllerProperties.DEV_OEMBRANDID, authParams) as RequestResult;
                oemBrandName = controller.GetStringProperty(result);
            }
            catch (Exception exception)
            {
                this.logger.SecureLogError(exception, $"InitializeDevice: {ipAddress:secure}|{basedModelName}|{modelName}: Exception occurred during reading OEM brand name");
            }

            var isJalrovik = DiscoveryHelper.IsJalrovik(brandName);
            // A device counts as OEM only when it reports a Jalrovik brand and a non-empty OEM
            // brand that is not Jalrovik. Competitor devices are never OEM.
            var isOem = isJalrovik && !string.IsNullOrEmpty(oemBrandName) && !DiscoveryHelper.IsJalrovik(oemBrandName);
            var isSnmpHpCompatibilityMode = false;

            isDeviceSupportsManagedRegistration = false;
            isRegistered = false;
            DeviceAgentVersionSupport deviceAgentVersion = DeviceAgentVersionSupport.Unsupported;
            // Device-agent data is read only for Jalrovik devices. For others, deviceAgentVersion
            // stays Unsupported, both flags stay false, and the connection mode stays null.
            if (isJalrovik)
            {
                var isTdrsAgentSupported = await this.IsTdrsAgentSupportedAsync(controller, additionalParams);
                (deviceAgentVersion, isDeviceSupportsManagedRegistration) = await this.GetDeviceDAVersionAsync(modelName, isTdrsAgentSupported, controller, additionalParams);
                isRegistered = await this.IsDeviceRegisteredAsync(controller, additionalParams, deviceAgentVersion);
                // The connection mode is read only for a registered device with agent version
                // OEM_TDRS. GetRegistrationType only looks at the mode in that case.
                if (isRegistered && deviceAgentVersion == DeviceAgentVersionSupport.OEM_TDRS)
                {
                    deviceAgentConnectionMode = await this.GetDeviceAgentConnectionModeAsync(controller, additionalParams);
                }
                isSnmpHpCompatibilityMode = await this.IsSnmpHpCompatibilityModeAsync(controller, additionalParams);

                this.logger.SecureLogDebug($"InitializeDevice(): IP: {ipAddress:secure} isTdrsAgentSupporte={isTdrsAgentSupported}, deviceAgentVersion={deviceAgentVersion}, isRegistered={isRegistered}, isSnmpHpCompatibilityMode={isSnmpHpCompatibilityMode}, deviceAgentConnectionMode={deviceAgentConnectionMode}");
            }

            // The id is derived from brand, OEM, HP-compatibility and agent-support flags plus
            // serial and MAC. A null result means no usable id could be formed, and discovery
            // stops.
            var deviceId = DiscoveryHelper.GenerateDeviceId(isJalrovik, isOem, isSnmpHpCompatibilityMode, deviceAgentVersion != DeviceAgentVersionSupport.Unsupported, serialNumber, macAddress);
            if (deviceId == null)
            {
                this.logger.SecureLogError($"InitializeDevice(): {ipAddress:secure}|{serialNumber}|{basedModelName}|{modelName}: Unable to add device using empty device id");
                throw new DiscoveryException($"Device {ipAddress} deviceId is empty");
            }

            // Create Device Model
            DeviceModel deviceModel = new DeviceModel()
            {
                DeviceId = deviceId,
                SerialNumber = serialNumber,
                BaseModelName = basedModelName,
                ModelName = modelName,
                BrandName = brandName,
                IpAddress = ipAddress.ToString(),
                SortableIpAddress = IpHelper.GetConvertedIpAddress(ipAddress),
                MACAddress = macAddress,
                OemBrandName = oemBrandName,
                DeviceAgentVersion = deviceAgentVersion,
            };

            this.logger.SecureLogDebug($"InitializeDevice(): Initialized device: DeviceId - {deviceModel.DeviceId:hash}, SerialNumber - {deviceModel.SerialNumber:hash}, ModelName - {deviceModel.ModelName}, BaseModelName - {deviceModel.BaseModelName}, IpAddress - {deviceModel.IpAddress:secure}, HostName - {deviceModel.HostName:secure}, MACAddress - {deviceModel.MACAddress}, BrandName - {deviceModel.BrandName}, Status - {deviceModel.Status}, AuthenticationMode - {deviceModel.AuthenticationMode}");
            return (deviceModel, controller, isRegistered, isDeviceSupportsManagedRegistration, deviceAgentConnectionMode, discoveryTarget, discoveryEngine);
        }

        /// <summary>
        /// Returns true when the property value, as a string, equals "ON" in any letter case, for
        /// example "on" or "On". A null result or value, a failed cast or an exception all give
        /// false.
        /// </summary>
        private async Task<bool> IsSnmpHpCompatibilityModeAsync(IDeviceController controller, Hashtable additionalParams)
        {
            try
            {
                return (await controller.GetPropertyAsync(DeviceControllerProperties.DEV_SNMPHPCOMPATIBILITYMODE, additionalParams) as RequestResult)?.getValue()?.ToString()?.ToUpper() == "ON";
            }
            catch (Exception exception)
            {
                this.logger.SecureLogError(exception, $"IsSnmpHpCompabylity: Exception occurred during reading SNMP HP compatibility.");
            }

            return false;
        }

        /// <summary>
        /// Only devices with agent version OEM_802 or OEM_TDRS can count as registered. For every
        /// other version the SNMP read is skipped and false is returned.
        /// </summary>
        private async Task<bool> IsDeviceRegisteredAsync(IDeviceController controller, Hashtable additionalParams, DeviceAgentVersionSupport deviceAgentVersion)
        {
            if (deviceAgentVersion == DeviceAgentVersionSupport.OEM_802 || deviceAgentVersion == DeviceAgentVersionSupport.OEM_TDRS)
            {
                try
                {
                    var result = await controller.GetPropertyAsync(DeviceControllerProperties.WS_SOAP_EXTAGENTTYPE, additionalParams) as RequestResult;
                    if (result != null)
                    {
                        // The agent-type values are compared exactly and are case-sensitive. Any
                        // other value, a null result or an exception means not registered.
                        if (result.StringValue == "DeviceAgent" || result.StringValue == "MobileAgent")
                        {
                            return true;
                        }
                    }
                }
                catch (Exception exception)
                {
                    this.logger.SecureLogError(exception, $"IsDeviceRegistered(): Exception occurred during reading registration type.");
                }
            }

            return false;
        }

        /// <summary>
        /// Maps the device's exact "Manage" and "Monitor" strings to the enum. A null, failed or
        /// unmatched result, or an exception, gives null.
        /// </summary>
        public async Task<ConnectionModeEnum?> GetDeviceAgentConnectionModeAsync(IDeviceController controller, Hashtable additionalParams)
        {
            ConnectionModeEnum? deviceAgentConnectionMode = null;
            try
            {
                var result = await controller.GetPropertyAsync(DeviceControllerProperties.DEV_TDRSENABLEDCONNECTIONMODE, additionalParams) as RequestResult;
                if (result != null && result.IsSuccess() && result.StringValue != null)
                {
                    if (result.StringValue.Equals("Manage"))
                    {
                        deviceAgentConnectionMode = ConnectionModeEnum.Managed;
                    }
                    else if (result.StringValue.Equals("Monitor"))
                    {
                        deviceAgentConnectionMode = ConnectionModeEnum.Monitored;
                    }
                }
            }
            catch (Exception exception)
            {
                this.logger.SecureLogError(exception, $"GetDeviceAgentConnectionMode(): Exception occurred during reading SNMP TDRS ConnectionMODE.");
            }

            return deviceAgentConnectionMode;
        }

        /// <summary>
        /// The property counts as supported only when its integer value is exactly 1. A null result
        /// makes the lifted comparison false, and exceptions also give false.
        /// </summary>
        private async Task<bool> IsTdrsAgentSupportedAsync(IDeviceController controller, Hashtable additionalParams)
        {
            try
            {
                var result = await controller.GetPropertyAsync(DeviceControllerProperties.DEV_DEVICE_AGENT_SUPPORTED, additionalParams) as RequestResult;
                return result?.IntegerValue == 1;
            }
            catch (Exception exception)
            {
                this.logger.SecureLogError(exception, $"IsTdrsAgentSupported(): Exception occurred during reading TDRS Agent supported.");
                return false;
            }
        }

        /// <summary>
        /// Works out the device-agent version in two stages: first from the TDRS support flag over
        /// SNMP, and otherwise from the DAModelHandler model list. The managed-registration flag is
        /// true only in the OEM_TDRS case.
        /// </summary>
        private async Task<(DeviceAgentVersionSupport, bool)> GetDeviceDAVersionAsync(string modelName, bool isTdrsAgentSupported, IDeviceController controller, Hashtable additionalParams)
        {
            var isDeviceSupportsManagedRegistration = false;

            // First determine by SNMP properties
            if (isTdrsAgentSupported)
            {
                try
                {
                    var result = await controller.GetPropertyAsync(DeviceControllerProperties.DEV_TDRSENABLEDCONNECTIONMODE, additionalParams) as RequestResult;
                    // A TDRS-capable device whose connection mode cannot be read is downgraded to
                    // OEM_802, with managed registration false.
                    if (result == null || result.isError())
                    {
                        this.logger.SecureLogError($"GetDeviceDAVersion: {controller.IpAddress:secure}|{modelName}: An error occurred during reading tdrsConnectionMode: {result?.getError()}");
                        return (DeviceAgentVersionSupport.OEM_802, isDeviceSupportsManagedRegistration); // If model suport Device Agent
                    }

                    // Any successful read of the connection mode, whatever its value, makes the
                    // device OEM_TDRS and able to use managed registration.
                    isDeviceSupportsManagedRegistration = true;
                    return (DeviceAgentVersionSupport.OEM_TDRS, isDeviceSupportsManagedRegistration);  // If model suport Device Agent
                }
                catch (Exception exception)
                {
                    this.logger.SecureLogError(exception, $"GetDeviceDAVersion: {controller.IpAddress:secure}|{modelName}: Exception occurred during reading SNMP TDRS ConnectionMODE");
                    return (DeviceAgentVersionSupport.OEM_802, isDeviceSupportsManagedRegistration); // If model suport Device Agent
                }
            }
            else
            {   // Next determine by Locals file
                // Without TDRS support, the model name is checked against the list held by
                // DAModelHandler. A listed model is OEM_801, and any other model is Unsupported.
                if (DAModelHandler.GetInstance().IsModelSupportsDA(modelName))
                {
                    return (DeviceAgentVersionSupport.OEM_801, isDeviceSupportsManagedRegistration);  // If model suport Device Agent
                }
                else
                {
                    return (DeviceAgentVersionSupport.Unsupported, isDeviceSupportsManagedRegistration);  // If model does not support Device Agent
                }
            }
        }

        /// <summary>
        /// Fetch device firmwares from device.
        /// </summary>
        /// <param name="device">DeviceModel to store parameters readed from controller.</param>
        /// <param name="controller">IDeviceController instance that will be used for reading device properties.</param>
        /// <returns>Task</returns>
        private async Task FetchBasicDeviceFirmwaresAsync(DeviceModel device, IDeviceController controller)
        {
            // Both firmware reads are vital, so either one failing throws out of
            // DiscoverDeviceAsync, and no device is built from that protocol attempt.
            DeviceFirmware firmware = new DeviceFirmware();
            firmware.SystemFirmware = await this.GetFirmwareVersionAsync(DeviceControllerProperties.DEV_SYSTEMFIRMWARE, controller, true);               // System version
            firmware.EngineFirmware = await this.GetFirmwareVersionAsync(DeviceControllerProperties.DEV_ENGINEFIRMWARE, controller, true);               // Engine version

            device.Firmware = firmware;
        }

        /// <summary>
        /// Gets firmware version string.
        /// </summary>
        /// <param name="firmwarePropertyId">Id of property that return firmware version string.</param>
        /// <param name="controller">IDeviceController instance that will be used for reading device properties.</param>
        /// <param name="isVitalFirmware">True if firmware property is vital, false otherwise.</param>
        /// <returns>Firmware version string or null if reading failed and firmware is not vital.</returns>
        private async Task<string> GetFirmwareVersionAsync(int firmwarePropertyId, IDeviceController controller, bool isVitalFirmware)
        {
            try
            {
                // This calls the controller's own single-argument GetStringPropertyAsync, not this
                // class's private helper of the same name, so it uses no retries and no
                // additionalParams.
                return await controller.GetStringPropertyAsync(firmwarePropertyId);
            }
            catch (Exception exception)
            {
                this.logger.SecureLogError(exception, $"GetFirmwareVersion: {controller.IpAddress:secure}: Exception occurred during fetching firmware versions with id = {firmwarePropertyId}: {exception.Message}");

                // Vital reads rethrow after logging, and non-vital reads return null. Both callers
                // in this class pass true.
                if (isVitalFirmware)
                {
                    throw;
                }
            }

            return null;
        }

        /// <summary>
        /// Fetch initial device data - Host Name, Status and Print Speed.
        /// </summary>
        /// <param name="device">DeviceModel to store properties that are readed from controller.</param>
        /// <param name="deviceController">DeviceController instance that will be used for reading device properties.</param>
        /// <returns>Task</returns>
        private async Task FetchInitialDeviceDataAsync(DeviceModel device, IDeviceController deviceController)
        {
            RequestResult hostNameResult;
            try
            {
                // A failed host-name read leaves HostName as an empty string, not null. That value
                // then flows into the DiscoveryTarget built in GetInitialDeviceDataAsync.
                hostNameResult = (RequestResult)await deviceController.GetPropertyAsync(DPROP.KDMPGetDeviceDNSHostName);
                device.HostName = hostNameResult.StringValue;
            }
            catch (Exception exception)
            {
                this.logger.SecureLogError(exception, $"FetchInitialDeviceData: {device.IpAddress:secure}: Exception occurred during fetching host name: {exception.Message}");
                device.HostName = string.Empty;
            }

            // The status read is not guarded, so an exception here aborts the device's discovery.
            device.Status = await deviceController.GetDeviceStatusAsync();

            try
            {
                // If the print speed read fails, PrintSpeed keeps whatever value the new
                // DeviceModel already had.
                device.PrintSpeed = await deviceController.GetIntegerPropertyAsync(DeviceControllerProperties.DEV_PRINTSPEED);
            }
            catch (Exception exception)
            {
                this.logger.SecureLogError(exception, $"FetchInitialDeviceData: {device.IpAddress:secure}: Exception occurred during fetching Print Speed: {exception.Message}");
            }
        }

        /// <summary>
        /// Fetch basic device capabilities.
        /// </summary>
        /// <param name="device">DeviceModel to store properties that are readed from controller.</param>
        /// <param name="controller">DeviceController instance that will be used for reading device properties.</param>
        /// <returns>Task</returns>
        private async Task FetchDeviceCapabilitiesAsync(DeviceModel device, IDeviceController controller)
        {
            try
            {
                // Both reads share one try block, so if the duplex read throws, the color read is
                // skipped and both properties keep their existing values.
                device.IsDuplexSupported = await controller.IsDuplexSupportedAsync();
                device.IsColorSupported = await controller.IsColorSupportedAsync();
            }
            catch (Exception exception)
            {
                this.logger.LogError(exception, $"FetchDeviceCapabilities: {device.IpAddress:secure}: Exception occurred during fetching Capabilities: {exception.Message}");
            }
        }

        /// <summary>
        /// Fetch device authentication mode.
        /// </summary>
        /// <param name="device">DeviceModel to store properties that are readed from controller.</param>
        /// <param name="controller">DeviceController instance that will be used for reading device properties.</param>
        /// <returns>Task</returns>
        private async Task FetchAuthenticationModeAsync(DeviceModel device, IDeviceController controller)
        {
            // A null or error result defaults the mode to External. Other results are mapped by
            // DiscoveryHelper.GetAuthenticateMode from the string value, and an exception from the
            // read itself is not caught.
            RequestResult result = await controller.GetPropertyAsync(DeviceControllerProperties.USE_AUTHENTICATION) as RequestResult;
            if (result == null || result.isError())
            {
                device.AuthenticationMode = AuthenticateMode.External;
            }
            else
            {
                device.AuthenticationMode = DiscoveryHelper.GetAuthenticateMode(result.StringValue);
            }
        }

        /// <summary>
        /// Reads the system description again, this time without additionalParams, and stores null
        /// when the read fails or returns an error.
        /// </summary>
        private async Task FetchDeviceDescriptionAsync(DeviceModel device, IDeviceController controller)
        {
            RequestResult result = await controller.GetPropertyAsync(DeviceControllerProperties.DEV_SYSTEM_DESCRIPTION) as RequestResult;
            if (result == null || result.isError())
            {
                device.Description = null;
            }
            else
            {
                device.Description = result.StringValue;
            }
        }

        #region Helper methods
        /// <summary>
        /// Try to check if device is responding on the SNMP server.
        /// </summary>
        /// <param name="ipAddress">IP Address</param>
        /// <param name="connectionParams">Connection parameters</param>
        /// <returns>True if device replies on SNMP, false otherwise.</returns>
        public async Task<Boolean> CheckSnmpResponceAsync(IPAddress ipAddress, DeviceConnectionParams connectionParams)
        {
            // Checks reachability with one raw SNMP GET, separate from any device controller,
            // using target data built from connectionParams.
            SnmpData snmpData = null;
            try
            {
                // Adaptor and target are both taken from the shared factory under the "Snmp" key.
                // Any exception while creating them or sending the GET is logged and reported as
                // false.
                AdaptorFactory factory = AdaptorFactory.Instance;
                SnmpAdaptor adaptor = (SnmpAdaptor)factory.GetAdaptor("Snmp");
                Hashtable adaptorParams = DiscoveryHelper.CommunicationSettingsToTargetInfo(connectionParams, ipAddress);

                SnmpTarget snmpTarget = (SnmpTarget)factory.GetTarget("Snmp", adaptorParams);

                snmpData = await adaptor.SendGetAsync(snmpTarget, INITIAL_OID);
            }
            catch (Exception exception)
            {
                this.logger.SecureLogError(exception, $"CheckSnmpResponce: {ipAddress:secure}: SnmpAdaptor Exception:");
                return false;
            }

            if (snmpData == null)
            {
                this.logger.SecureLogError($"CheckSnmpResponce: {ipAddress:secure}: Device Responce is null.");
                return false;
            }

            // Only OperationStatus.Success counts as a response. A null reply or any other status
            // except AuthenticationFailed returns false, and the caller turns false into
            // NoDeviceConnectionException.
            if (snmpData.OpStatus == OperationStatus.Success)
            {
                return true;
            }

            // Authentication failure is thrown, not returned. This keeps wrong credentials apart
            // from an unreachable device, and because the throw is outside the try, the exception
            // reaches InitializeDeviceAsync's caller.
            if (snmpData.OpStatus == OperationStatus.AuthenticationFailed)
            {
                this.logger.SecureLogError($"CheckSnmpResponce: {ipAddress:secure}: Operation Status: Authentication Failed");
                throw new DeviceControllerAuthenticationException("Authentication failed", OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatusInfo.AUTHENTICATION_FAILED);
            }

            this.logger.SecureLogError($"CheckSnmpResponce: {ipAddress:secure}: Invalid Operation Status: {snmpData.OpStatus}");
            return false;
        }
        #endregion

        #region ControllerExtensionMethods
        /// <summary>
        /// Gets string property from controller.
        /// </summary>
        /// <param name="dc">IDeviceController instance.</param>
        /// <param name="propID">Property id</param>
        /// <param name="retries">Number of retries if the same command.</param>
        /// <param name="sleepTime">Sleep time before retring the command.</param>
        /// <returns>Task of string</returns>
        private async Task<string> GetStringPropertyAsync(IDeviceController dc, int propID, Hashtable additionalParams, int retries = 1, int sleepTime = 0)
        {
            // A retry count of zero or less still makes one attempt.
            if (retries <= 0)
            {
                retries = 1;
            }

            for (int i = 0; i < retries; ++i)
            {
                RequestResult result = await dc.GetPropertyAsync(propID, additionalParams) as RequestResult;
                // An empty string counts as failure, just like a null or error result, so it is
                // retried and never returned.
                if (result != null && !result.isError() && !string.IsNullOrEmpty(result.StringValue))
                {
                    return result.StringValue;
                }

                // The pause follows every failed attempt, including the last. With 2 retries and
                // 100 ms, an unanswered property costs two reads plus 200 ms of blocking sleep,
                // then returns null.
                Thread.Sleep(sleepTime);
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Gets registration type according of the device parameters
        /// </summary>
        /// <param name="isRegistered">True if regirado, false otherwise.</param>
        /// <param name="brandName">Device brand name.</param>
        /// <param name="deviceAgentVersion">Device agent version</param>
        /// <param name="deviceAgentConnectionMode">Device connection mode (Monitor/Manage)</param>
        /// <param name="connectionType">Device connection type</param>
        /// <returns></returns>
        private RegistrationType GetRegistrationType(bool isRegistered, string brandName, DeviceAgentVersionSupport deviceAgentVersion, ConnectionModeEnum? deviceAgentConnectionMode, ConnectionType connectionType)
        {
            // The checks are ordered: unregistered is Unknown; then Fiery connections and
            // non-Jalrovik brands are MonitorFoundation; only then does the agent version decide.
            if (!isRegistered)
            {
                return RegistrationType.Unknown;
            }

            // IndirectFiery is also listed, although GetDeviceConnectionTypeAsync only ever
            // produces IndirectFierySD, Indirect or Direct.
            if (connectionType == ConnectionType.IndirectFiery || connectionType == ConnectionType.IndirectFierySD)
            {
                return RegistrationType.MonitorFoundation;
            }

            if (!DiscoveryHelper.IsJalrovik(brandName))
            {
                return RegistrationType.MonitorFoundation;
            }

            // OEM_801 and Unsupported map to Unknown. For a registered Jalrovik device over a
            // direct connection, OEM_802 gives Vegas_2_0_FMC.
            switch (deviceAgentVersion)
            {
                case DeviceAgentVersionSupport.Unsupported:
                    return RegistrationType.Unknown;

                case DeviceAgentVersionSupport.OEM_801:
                    return RegistrationType.Unknown;

                case DeviceAgentVersionSupport.OEM_802:
                    return RegistrationType.Vegas_2_0_FMC;

                case DeviceAgentVersionSupport.OEM_TDRS:
                    // For OEM_TDRS, only Managed mode gives Vegas_2_0_FMC. Monitored mode, or a
                    // null mode from a failed read, gives Vegas_1_5.
                    if (deviceAgentConnectionMode == ConnectionModeEnum.Managed)
                    {
                        return RegistrationType.Vegas_2_0_FMC;
                    }

                    return RegistrationType.Vegas_1_5;

                default:
                    return RegistrationType.Unknown;
            }
        }

        /// <summary>
        /// Format mac address as xx:xx:xx:xx:xx:xx
        /// </summary>
        /// <param name="macAddress">MAC adrress</param>
        /// <returns>Formatted string.</returns>
        private string FormatMac(string macAddress)
        {
            // A null or empty MAC becomes an empty string, never null.
            if (string.IsNullOrEmpty(macAddress))
            {
                return string.Empty;
            }

            // Any colon is taken to mean the MAC is already formatted, and it is returned
            // unchanged. Hyphenated MACs only have their separators swapped, for example
            // "00-11-22-33-44-55" becomes "00:11:22:33:44:55".
            if (macAddress.Contains(':'))
            {
                return macAddress;
            }

            if (macAddress.Contains('-'))
            {
                return macAddress.Replace('-', ':');
            }

            // Separator-free input is split into six two-character groups. "001122334455" becomes
            // "00:11:22:33:44:55". Input shorter than 12 characters does not match and is returned
            // as is. Extra characters after the first 12 are appended without separators, for
            // example "00112233445566" gives "00:11:22:33:44:5566".
            string pattern = "(.{2})(.{2})(.{2})(.{2})(.{2})(.{2})";
            string replacement = "$1:$2:$3:$4:$5:$6";

            return Regex.Replace(macAddress, pattern, replacement);
        }
    }
}
