/*
 * Discovers printing devices at one IP address by trying a fixed list of discovery engines in
 * order, stopping at the first engine that yields usable devices. For each device an engine
 * returns, it filters out ignored models and matches the device to a stored record by serial
 * number or MAC. It then polls general properties and toner levels, saves the device and updates
 * its registration, proxy, WSD, agent-version, consumables and audit data. If no engine succeeds,
 * it refreshes the status of any device already stored at that IP. It then returns a failure whose
 * kind depends on what the engines reported. Collaborators are resolved from the IoC container
 * through field initializers, most of them lazily, so they are fetched on first use rather than at
 * construction.
 */
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.FunctionalityController;
using KDM.Service.DeviceSettingsCore;
using KDM.Service.DeviceSettingsCore.DeviceSettingsExtractors;
using KDM.Worker.Device.Services;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
using OBROVIK.Utility.AuditLogCore.Model;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.Discovery;
using OBROVIK.Utility.DomainModel.Discovery.Enums;
using OBROVIK.Utility.DomainModel.Exceptions;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.Models;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.Discovery;
using SyreVo.Worker.Discovery.Service.Abstract;
using SyreVo.Worker.Discovery.Service.Engines;
using SyreVo.Worker.Discovery.Service.Engines.Jalrovik;
using SyreVo.Worker.Discovery.Service.Exceptions;
using SyreVo.Worker.Discovery.Service.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace SyreVo.Worker.Discovery.Service
{
    public class DiscoveryWorkerService : IDiscoveryWorkerService
    {
        public DiscoveryWorkerService()
        {
            // Engine order matters because the first engine that completes returns from
            // DiscoverByAddressAsync, so SNMP is always tried before LDA. Field initializers run
            // before this body, so the lazy data-access field is ready when deviceDataAccess is
            // read here.
            _discoveryEngines = new IJalrovikDiscoveryEngine[]
            {
                new SnmpDiscoveryEngine(this.deviceDataAccess),
                new LdaDiscoveryEngine(),
            };
        }

        /// <summary>
        /// Uses exactly one caller-supplied engine, so the loop in DiscoverByAddressAsync makes at
        /// most one attempt.
        /// </summary>
        public DiscoveryWorkerService(IJalrovikDiscoveryEngine discoveryEngine)
        {
            _discoveryEngines = new IJalrovikDiscoveryEngine[] { discoveryEngine };
        }

        /// <summary>
        /// Returns a status, a job result and the ids of devices saved so far. A
        /// DeviceDeletedException or a save failure returns at once, while a SqlException ends
        /// discovery by rethrowing. Other engine failures are recorded in engineResult and the next
        /// engine is tried. After all engines fail, the result kind is chosen in this order: SSL
        /// error, authentication error, no model name seen, then generic connection problem.
        /// </summary>
        public async Task<(OperationStatusInfo statusInfo, DiscoveryJobResult result, List<string> DeviceIds)> DiscoverByAddressAsync(IPAddress ipAddress, DiscoveryDetails discoveryDetails, Func<OperationProgressDetails, Task> operationProgressUpdateCallback = null)
        {
            // These flags outlive the loop, so an SSL or authentication failure from any engine
            // still decides the final result even if a later engine fails for another reason.
            var errorAuth = false;
            var errorSSL = false;

            if (ipAddress == null)
            {
                logger.LogDebug("DiscoverByAddress(): Unable to start discovering for empty IP address");
                throw new ArgumentNullException(nameof(ipAddress));
            }

            if (discoveryDetails == null)
            {
                throw new ArgumentNullException(nameof(discoveryDetails));
            }

            if (discoveryDetails.DeviceConnectionParams == null)
            {
                logger.SecureLogDebug($"DiscoverByAddress(): IP: [{ipAddress:secure}]. Unable to start discovering without specified connection parameters");
                throw new ArgumentNullException(nameof(discoveryDetails.DeviceConnectionParams));
            }

            var discoveredDevicesIds = new List<string>();
            // Passed to every engine so each can recognise devices that were deleted earlier; that
            // case ends in the DeviceDeleted branch below.
            var deletedDeviceIds = deviceDataAccess.GetDeletedDeviceIds();
            var startDiscoveryTime = DateTime.Now;
            logger.SecureLogDebug($"DiscoverByAddress(): Discovering is started for IP [{ipAddress:secure}] at {startDiscoveryTime.ToString("HH:mm:ss")}");

            // Holds the target from the most recent engine call that returned, so the final
            // failure results can still report model, serial and host name when a later step
            // failed.
            DiscoveryTarget target = null;
            var engine = "NA";
            // Maps each engine's type name to a short outcome text, such as "Success" or the
            // cleaned DiscoveryException message, and is embedded in the result details.
            var engineResult = new Dictionary<string, string>();
            var modelHandler = ModelHandler.getModelHandler();

            foreach (var discoveryEngine in _discoveryEngines)
            {
                // The LDA engine is only used when the job explicitly asks for USB devices;
                // otherwise only the other engines are attempted.
                if (discoveryEngine is LdaDiscoveryEngine && !discoveryDetails.DiscoverUSBDevice) continue;
                try
                {
                    var (devices, engineDiscoveryTaget, engineName) = await discoveryEngine.GetInitialDeviceDataAsync(ipAddress, discoveryDetails.DeviceConnectionParams, deletedDeviceIds);
                    target = engineDiscoveryTaget;
                    // A null engine name keeps the previous value, so "NA" survives only if no
                    // engine reports a name.
                    engine = engineName ?? engine;

                    // Progress is reported once per engine that returns initial data. With
                    // auto-registration the state sent is important, otherwise ImportantDownload.
                    if (operationProgressUpdateCallback != null)
                        await operationProgressUpdateCallback.Invoke(new OperationProgressDetails()
                        {
                            Progress = discoveryDetails.AutoRegistration ? OperationProgressState.important : OperationProgressState.ImportantDownload
                        });

                    // Drops devices whose base model is on the ignore list, logging each one,
                    // before any existence check or polling is done.
                    devices.RemoveAll(x =>
                    {
                        if (modelHandler.isIgnoredDeviceModel(x.Device.BaseModelName))
                        {
                            logger.LogInformation("The device "+x.Device.DeviceId+" was not discovered because its model is on the ignore list");
                            return true;
                        }

                        return false;
                    });

                    // Thrown inside the try, so the DiscoveryException catch below records this
                    // message for the engine and the loop moves on to the next engine.
                    if (devices.Count == 0)
                    {
                        throw new DiscoveryException($"No compatible devices found using IP {ipAddress}");
                    }

                    foreach (var discoveredDeviceInfo in devices)
                    {
                        DeviceModel device = discoveredDeviceInfo.Device;
                        logger.SecureLogDebug($"DiscoverByAddress(): Device is found with ID = {device.DeviceId:hash} using IP address = {ipAddress:secure}");

                        // Matches on serial number or MAC address rather than IP, so a device that
                        // moved to a new address is still found.
                        var existingDevice = gwDeviceDataAccess.GetDeviceBaseInfoLightBySnOrMac(device.SerialNumber, device.MACAddress);

                        // A skipped device is neither saved nor added to discoveredDevicesIds, but
                        // the engine can still finish as a success.
                        if (!IsExistingDeviceShouldBeOverwritten(ipAddress, existingDevice, discoveryDetails))
                        {
                            logger.SecureLogDebug($"DiscoverByAddress(): Existing device shouldn't been overwritten by new one with IP {ipAddress:secure}");
                            continue;
                        }

                        // Reusing the stored id makes the save below target the existing record
                        // instead of creating a second one for the same device.
                        if (existingDevice != null)
                        {
                            device.DeviceId = existingDevice.DeviceId;
                        }

                        // A new device without a brand aborts this engine attempt. A known device
                        // inherits the stored brand.
                        if (string.IsNullOrEmpty(device.BrandName))
                        {
                            if (existingDevice == null)
                            {
                                logger.SecureLogDebug($"Device skipped {ipAddress:secure} - brandName is empty");
                                throw new DiscoveryException(SecureLoggerExtension.FormatAsSecureString($"Device skipped {ipAddress:secure} - brandName is empty"));
                            }

                            device.BrandName = existingDevice.BrandName;
                        }

                        // Polling happens before the save, so a device whose properties or toners
                        // cannot be read is never written. Polling also stores the controller it
                        // used in discoveredDeviceInfo.Controller, and the consumables check
                        // further down reads it.
                        var (deviceInfo, tonersGateway) = await PollDeviceAfterDiscoveringAsync(discoveredDeviceInfo);

                        if (deviceInfo == null || tonersGateway == null)
                        {
                            throw new DiscoveryException($"Device polling failed");
                        }

                        OperationStatusInfo saveStatus;
                        // On a failed save the whole call returns immediately with the save
                        // status. Devices already saved in earlier iterations stay listed in
                        // discoveredDevicesIds.
                        if (!deviceDataAccess.InsertOrUpdate(device, out saveStatus))
                        {
                            engineResult[discoveryEngine.GetType().Name] = $"Fail to save device to DB";

                            logger.SecureLogError($"DiscoverByAddress(): Device ID = {device.DeviceId:hash} (IP = {ipAddress:secure}) not saved to DB: {saveStatus}");
                            return (saveStatus, new DiscoveryJobResult()
                            {
                                DeviceIp = ipAddress.ToString(),
                                JobResult = DiscoveryResultType.Failed,
                                JobDetails = saveStatus.ToString(),
                                HostName = device.HostName,
                                ModelName = device.ModelName,
                                SerialNumber = device.SerialNumber,
                                ResultDetails = new Dictionary<string, object>()
                                {
                                    { "DiscoveryEngine", engine },
                                    { "EngineResult", engineResult }
                                }
                            }, discoveredDevicesIds);
                        }

                        // USB devices are stored with registration type None. Only network devices
                        // get registration-type reconciliation and proxy settings.
                        if (discoveredDeviceInfo.ConnectionType == OBROVIK.Utility.DomainModel.Device.Enums.ConnectionType.USB)
                        {
                            this.gwDeviceDataAccess.UpdateDeviceInfo(device.DeviceId, RegistrationType.None, discoveredDeviceInfo.ConnectionType);
                        }
                        else
                        {
                            // A missing registration record gives null, which NeedUpdateRegType
                            // treats as always needing an update.
                            var existingRegType = registrationDataAccess.GetDeviceRegistrationStatus(device.DeviceId)?.RegistrationType;

                            var isRegTypeShouldBeUpdated = NeedUpdateRegType(existingRegType, discoveredDeviceInfo.RegistrationType);
                            this.gwDeviceDataAccess.UpdateDeviceInfo(device.DeviceId, discoveredDeviceInfo.RegistrationType,
                                discoveredDeviceInfo.ConnectionType,
                                discoveredDeviceInfo.IsRegistered, discoveredDeviceInfo.IsDeviceSupportsMonitorRegistration,
                                isRegTypeShouldBeUpdated);

                            gwWorkerService.UpdateProxySettings(device.DeviceId, discoveredDeviceInfo.ProxySettings);
                        }

                        // WSD connection data is only written for newly found devices, so settings
                        // on an existing record are kept.
                        if (existingDevice == null)
                        {
                            this.gwDeviceDataAccess.UpdateWsdConnection(device.DeviceId, discoveredDeviceInfo.WsdConnection);
                        }

                        this.gwDeviceDataAccess.UpdateDeviceDAVersion(device.DeviceId, device.DeviceAgentVersion);

                        var pollingDataAccess = IoC.Instance().Get<IPollingDataAccess>();
                        _deviceWorkerService.UpdateGeneralDeviceProperties(device.DeviceId, deviceInfo);

                        // A null brand counts as not Jalrovik.
                        var isJalrovik = device.BrandName?.IsJalrovik() ?? false;

                        // Jalrovik devices always record the toner data. Other brands only do so
                        // when their controller reports that MPS consumables were polled
                        // successfully; otherwise the toners are discarded and an error is logged.
                        if (isJalrovik)
                        {
                            pollingDataAccess.IncrementPollingConsumables(device.DeviceId);
                            _deviceWorkerService.UpdateTonersGateway(device.DeviceId, tonersGateway);
                        }
                        else
                        {
                            if (discoveredDeviceInfo.Controller?.MpsConsumablesPolledSuccessfuly() == true)
                            {
                                pollingDataAccess.IncrementPollingConsumables(device.DeviceId);
                                _deviceWorkerService.UpdateTonersGateway(device.DeviceId, tonersGateway);
                            }
                            else
                            {
                                logger.SecureLogError($"Unsuccessful consumable polling");
                            }
                        }
                        discoveredDevicesIds.Add(device.DeviceId);

                        if (existingDevice != null)
                        {
                            var ip = IPAddress.Parse(existingDevice.IpAddress);

                            if (!ipAddress.Equals(ip))
                                auditLogManager.Value.WriteEvent("admin", AuditEventType.DeviceIpChanged, AuditOutcome.success, ip.ToString(), ipAddress.ToString());
                        }
                    }

                    // Reached only after every remaining device was handled or skipped. The
                    // result's DeviceId is taken from the first device in the filtered list.
                    logger.SecureLogDebug($"DiscoverByAddress(): Discovering is finished for IP [{ipAddress:secure}] at {DateTime.Now.ToString("HH:mm:ss")}. Duration = {(int)(DateTime.Now - startDiscoveryTime).TotalMilliseconds} ms. Used discovery engine = {discoveryEngine.GetType().Name}");
                    engineResult[discoveryEngine.GetType().Name] = $"Success";

                    return (OperationStatusInfo._COMPLETED, new DiscoveryJobResult()
                    {
                        DeviceIp = ipAddress.ToString(),
                        DeviceId = devices[0].Device.DeviceId,
                        JobResult = DiscoveryResultType.Success,
                        ResultDetails = new Dictionary<string, object>()
                        {
                            { "DiscoveryEngine", engine },
                            { "EngineResult", engineResult }
                        }
                    }, discoveredDevicesIds);
                }
                catch (SqlException ex)
                {
                    // Database errors are not treated as engine failures. They stop discovery for
                    // all engines and propagate to the caller.
                    engineResult[discoveryEngine.GetType().Name] = $"Database error. SQL exception occured";

                    throw ex;
                }
                catch (NoDeviceConnectionException ex)
                {
                    logger.SecureLogError(ex, $"DiscoverByAddress(): Device with IP = {ipAddress:secure} discovery failed using {discoveryEngine.GetType().Name}.");
                    engineResult[discoveryEngine.GetType().Name] = $"SNMP comunication error. Fail to retrieve initial OID";
                }
                catch (DeviceDeletedException)
                {
                    // A deleted device ends discovery at once without trying further engines. This
                    // result carries no engine details.
                    logger.SecureLogDebug($"DiscoverByAddress(): Discovering is finished for IP [{ipAddress:secure}] at {DateTime.Now.ToString("HH:mm:ss")}. Duration = {(int)(DateTime.Now - startDiscoveryTime).TotalMilliseconds} ms. Device has been deleted.");
                    engineResult[discoveryEngine.GetType().Name] = $"Device has been deleted";

                    return (OperationStatusInfo.DeviceDeleted, new DiscoveryJobResult()
                    {
                        DeviceIp = ipAddress.ToString(),
                        JobResult = DiscoveryResultType.Failed,
                        JobDetails = "Device has been deleted",
                    }, discoveredDevicesIds);
                }
                catch (DeviceControllerAuthenticationException ex)
                {
                    logger.SecureLogError(ex, $"DiscoverByAddress: {ipAddress:secure}: Discovery type: {discoveryEngine.GetType().Name}: Status: {ex.StatusInfo}, cause: {ex.Cause}");
                    engineResult[discoveryEngine.GetType().Name] = $"Unexpected error occured in engine";
                    // Authentication problems do not stop the loop. They only take effect in the
                    // final result if no engine succeeds.
                    errorAuth = true;
                }
                catch (DeviceControllerException ex)
                {
                    logger.SecureLogError(ex, $"DiscoverByAddress: {ipAddress:secure}: Discovery type: {discoveryEngine.GetType().Name}");
                    engineResult[discoveryEngine.GetType().Name] = $"Unexpected error occured in engine";

                    // SSL failure is detected by the exact exception message "sslError". It
                    // overrides the generic engine text and sets the SSL flag.
                    if (ex.Message == "sslError")
                    {
                        errorSSL = true;
                        engineResult[discoveryEngine.GetType().Name] = $"Unexpected SSL error occured in engine";
                    }
                }
                catch (DiscoveryException ex)
                {
                    // The message is stripped of secure data before it is logged and stored in
                    // engineResult, because that text travels back in the job result.
                    var cleanException = ex.CleanSecureData();
                    logger.SecureLogError(cleanException, $"DiscoverByAddress(): Device with IP = {ipAddress:secure} discovery failed using {discoveryEngine.GetType().Name}.");

                    engineResult[discoveryEngine.GetType().Name] = cleanException.Message;
                }
                catch (Exception ex)
                {
                    logger.SecureLogError(ex, $"DiscoverByAddress(): Device with IP = {ipAddress:secure} discovery failed using {discoveryEngine.GetType().Name}.");
                    engineResult[discoveryEngine.GetType().Name] = $"Unexpected error occured in engine";
                }
            }

            // Reached only when no engine returned. The stored device at this IP, if any, gets a
            // fresh status; errors inside are swallowed.
            await UpdateDeviceStatusIfExitstsAsync(ipAddress.ToString());

            logger.SecureLogDebug($"DiscoverByAddress(): Discovering is finished for IP [{ipAddress:secure}] at {DateTime.Now.ToString("HH:mm:ss")}. Duration = {(int)(DateTime.Now - startDiscoveryTime).TotalMilliseconds} ms. Device is not connected.");

            // SSL takes precedence over authentication, so an SSL failure from one engine and an
            // authentication failure from another report EWSDOverSSLFailure.
            if (errorSSL)
            {
                return (OperationStatusInfo.EWSDOverSSLFailure, new DiscoveryJobResult()
                {
                    DeviceIp = ipAddress.ToString(),
                    JobResult = DiscoveryResultType.Failed,
                    JobDetails = "Failed to send data with EnhancedWsdOverSsl",
                    ModelName = target?.ModelName,
                    SerialNumber = target?.SerialNumber,
                    HostName = target?.HostName,
                    ResultDetails = new Dictionary<string, object>()
                    {
                        { "DiscoveryEngine", engine },
                        { "EngineResult", engineResult }
                    }
                }, discoveredDevicesIds);
            }
            if (errorAuth)
            {
                return (OperationStatusInfo.AdminAuthenticationFailure, new DiscoveryJobResult()
                {
                    DeviceIp = ipAddress.ToString(),
                    JobResult = DiscoveryResultType.Failed,
                    JobDetails = "Authentication failed",
                    ModelName = target?.ModelName,
                    SerialNumber = target?.SerialNumber,
                    HostName = target?.HostName,
                    ResultDetails = new Dictionary<string, object>()
                    {
                        { "DiscoveryEngine", engine },
                        { "EngineResult", engineResult }
                    }
                }, discoveredDevicesIds);
            }
            // Without a model name from the last returned target, the address is reported as
            // having no device rather than as a connection problem.
            if (string.IsNullOrEmpty(target?.ModelName))
            {
                return (OperationStatusInfo.DeviceNotFound, new DiscoveryJobResult()
                {
                    DeviceIp = ipAddress.ToString(),
                    JobResult = DiscoveryResultType.Failed,
                    JobDetails = "No devices were found",
                    ResultDetails = new Dictionary<string, object>()
                    {
                        { "DiscoveryEngine", engine },
                        { "EngineResult", engineResult }
                    }
                }, discoveredDevicesIds);
            }

            // Fallback when a model was identified but discovery still failed, for example when
            // polling or a device check threw after initial data came back.
            return (OperationStatusInfo.ConnectionProblem, new DiscoveryJobResult()
            {
                DeviceIp = ipAddress.ToString(),
                JobResult = DiscoveryResultType.Failed,
                JobDetails = "Connection error",
                ModelName = target?.ModelName,
                SerialNumber = target?.SerialNumber,
                HostName = target?.HostName,
                ResultDetails = new Dictionary<string, object>()
                {
                    { "DiscoveryEngine", engine },
                    { "EngineResult", engineResult }
                }
            }, discoveredDevicesIds);
        }

        public async Task<IPAddress> EnsureIPAddressAsync(string address)
        {
            IPAddress ip = null;
            if (!IPAddress.TryParse(address, out ip))
            {
                try
                {
                    var addresssEntries = await System.Net.Dns.GetHostAddressesAsync(address);
                    if (addresssEntries.Length > 0)
                    {
                        return addresssEntries[0];
                    }
                }
                catch (Exception ex)
                {
                    logger.SecureLogError(ex, $"Fail to retrieve IP address by the host");
                }
            }

            return ip;
        }

        /// <summary>
        /// Decides whether a newly discovered registration type replaces the stored one. Traced: no
        /// stored value gives true; equal values give false; stored None gives true; upcoming None
        /// gives false; then true if either side passes IsDeviceAgent() or is SNMP, and false
        /// otherwise. For example, stored SNMP and upcoming None gives false, so a known SNMP
        /// registration is not downgraded.
        /// </summary>
        private bool NeedUpdateRegType(RegistrationType? current, RegistrationType? upcoming)
        {
            if (!current.HasValue) { return true; }
            if (current == upcoming) { return false; }
            if (current == RegistrationType.None) { return true; }
            if (upcoming == RegistrationType.None) { return false; }

            if (current.IsDeviceAgent() || upcoming.IsDeviceAgent()) { return true; }
            if (current == RegistrationType.SNMP || upcoming == RegistrationType.SNMP) { return true; }

            return false;
        }

        private bool IsExistingDeviceShouldBeOverwritten(IPAddress discoveredDeviceIp,
            DeviceBaseInfoLight existingDevice, DiscoveryDetails discoveryDetails)
        {
            if (existingDevice == null) { return true; }

            // Parse throws if the stored IP string is not a valid address. Inside
            // DiscoverByAddressAsync that lands in the general catch and fails the current engine.
            var existingDeviceIpAddress = IPAddress.Parse(existingDevice.IpAddress);
            // Same address, or a stored address outside this job's scope, always allows the
            // overwrite.
            if (existingDeviceIpAddress.Equals(discoveredDeviceIp) || !IsDeviceIpSpecifiedForDiscovering(existingDeviceIpAddress, discoveryDetails)) { return true; }

            if (discoveredDeviceIp.AddressFamily == existingDeviceIpAddress.AddressFamily) { return true; }
            if (discoveredDeviceIp.AddressFamily == AddressFamily.InterNetwork
                && existingDeviceIpAddress.AddressFamily == AddressFamily.InterNetworkV6)
            {
                return true;
            }
            if (discoveredDeviceIp.AddressFamily == AddressFamily.InterNetworkV6
                && existingDeviceIpAddress.AddressFamily == AddressFamily.InterNetwork)
            {
                return false;
            }

            return true;
        }

        private bool IsDeviceIpSpecifiedForDiscovering(IPAddress deviceIp, DiscoveryDetails discoveryDetails)
        {
            if (discoveryDetails.ByAddresses != null)
            {
                if (discoveryDetails.ByAddresses.Addresses.Contains(deviceIp.ToString()))
                {
                    return true;
                }
            }

            if (discoveryDetails.ByImportingAddresses != null)
            {
                if (discoveryDetails.ByImportingAddresses.Addresses.Contains(deviceIp.ToString()))
                {
                    return true;
                }
            }

            if (discoveryDetails.ByRangesAddresses != null)
            {
                if (discoveryDetails.ByRangesAddresses.RangesAddresses.Count() > 0)
                {
                    foreach (var range in discoveryDetails.ByRangesAddresses.RangesAddresses)
                    {
                        if (DiscoveryHelper.Compare(deviceIp, IPAddress.Parse(range.StartIp)) >= 0 && DiscoveryHelper.Compare(deviceIp, IPAddress.Parse(range.EndIp)) <= 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reads general properties and then toner levels for a discovered device, reusing the
        /// engine's controller or creating one. Any failure is logged and turned into (null, null),
        /// which the caller treats as a failed poll. The exception is that
        /// ExceptionsHelper.ThrowIfDatabaseNotAvaileble gets the chance to throw first.
        /// </summary>
        private async Task<(GeneralDeviceExtractionProperties deviceInfo, TonersGateway tonersGateway)>
            PollDeviceAfterDiscoveringAsync(DiscoveredDeviceInfo discovaeredDeviceInfo)
        {
            var device = discovaeredDeviceInfo.Device;

            try
            {
                // Connection parameters are rebuilt from the discovered device, so polling uses
                // the freshly discovered identity, IP and IB5x flag rather than stored values.
                var deviceConnectionParams = new DeviceAdaptorParams(device.ConnParams)
                {
                    BaseModelName = device.BaseModelName,
                    BrandName = device.BrandName,
                    IpAddress = device.IpAddress,
                    ModelName = device.ModelName,
                    SerialNumber = device.SerialNumber,
                    IsLocalDeviceAgent = device.IsConnectedViaLocalDeviceAgent,
                    IsIB5xInstalled = discovaeredDeviceInfo.IsIB5xInstalled,
                    MacAddress = device.MACAddress
                };
                if (device.Firmware != null && device.Firmware.SystemFirmware != null)
                {
                    // Keeps the text after the first dot: "2.5.10" becomes "5.10". With no dot,
                    // IndexOf gives -1, so Substring(0) keeps the whole string.
                    deviceConnectionParams.SystemFirmwareVersion = device.Firmware.SystemFirmware.Substring(device.Firmware.SystemFirmware.IndexOf('.') + 1);
                }

                IDeviceController deviceController = discovaeredDeviceInfo.Controller;

                // A new controller is written back to the discovered info, so
                // DiscoverByAddressAsync later queries the same controller for the consumables
                // polling outcome.
                if (deviceController == null)
                {
                    deviceController = DeviceController.GetController(deviceConnectionParams);
                    discovaeredDeviceInfo.Controller = deviceController;
                }
                else if (deviceController is DeviceController dc)
                {
                    var prms = dc.AdaptorParams;
                    logger.SecureLogDebug($"PollDeviceAfterDiscovering: {device.IpAddress:secure}|{device.ModelName}: IsIB5xInstalled: {prms.AdaptorSoapParams.IsIB5xInstalled}, SerialNumber: {prms.AdaptorSoapParams.SerialNumber:hash}, VersionSystem: {prms.AdaptorSoapParams.VersionSystem}");
                }

                GeneralDeviceExtractionProperties deviceProperties;
                try
                {
                    // A functionality controller is only built for Jalrovik devices not reached
                    // through a local device agent. In every other case the extractor receives
                    // null.
                    var functionalityController = (deviceConnectionParams.BrandName.IsJalrovik() && !deviceConnectionParams.IsLocalDeviceAgent) ? new FunctionalityController(deviceConnectionParams, discovaeredDeviceInfo.IsWsdlSupported) : null;
                    deviceProperties = await new GeneralPropertiesExtractor(deviceController, functionalityController, device.IpAddress, deviceConnectionParams).ExtractPropertiesAsync(true);
                    // Capability must be present because the toner extraction below needs
                    // Capability.IsColor.
                    if (deviceProperties == null)
                    {
                        throw new Exception("Unable to obtain general device properties for device");
                    }
                    else if (deviceProperties.Capability == null)
                    {
                        throw new Exception("Unable to obtain capabilities for device");
                    }
                }
                catch (Exception generalPropsEx)
                {
                    logger.SecureLogError(generalPropsEx, $"PollDeviceAfterDiscovering(): Exception occurred during obtaining general device properties for device {device.DeviceId:hash} '{device.ModelName}' [{device.IpAddress:secure}]");
                    // Rethrown after logging so the outer catch also logs it and converts the
                    // failure into (null, null).
                    throw;
                }

                TonersGateway tonersGateway;
                try
                {
                    // The colour flag comes from the capabilities read just before, which is why
                    // general properties are always extracted first.
                    tonersGateway = await new TonersGatewayExtractor(deviceController, device.IpAddress, deviceProperties.Capability.IsColor).ExtractPropertiesAsync(true);
                    if (tonersGateway == null)
                    {
                        throw new Exception("Unable to obtain toners level for device");
                    }
                }
                catch (Exception tonersGatewayEx)
                {
                    logger.SecureLogError(tonersGatewayEx, $"PollDeviceAfterDiscovering(): Exception occurred during obtaining device toners for device {device.DeviceId:hash} '{device.ModelName}' [{device.IpAddress:secure}]");
                    throw;
                }

                return (deviceProperties, tonersGateway);
            }
            catch (Exception e)
            {
                logger.SecureLogError(e, $"PollDeviceAfterDiscovering(): Discovered device polling failed for device {device.DeviceId:hash} '{device.ModelName}' [{device.IpAddress:secure}]");
                ExceptionsHelper.ThrowIfDatabaseNotAvaileble(e);
                return (null, null);
            }
        }

        /// <summary>
        /// Refreshes the stored status of a device already registered at this IP after discovery
        /// failed there. A reachable device whose identity no longer matches the stored record is
        /// marked NotConnected, so a different device at the same address does not inherit the old
        /// device's status. Errors are logged and dropped so the caller's failure result is still
        /// returned.
        /// </summary>
        private async Task UpdateDeviceStatusIfExitstsAsync(string deviceIpAddress)
        {
            try
            {
                var deviceAdaptorParams = deviceDataAccess.GetDeviceAdaptorParamsByDeviceIp(deviceIpAddress);
                if (deviceAdaptorParams != null)
                {
                    logger.LogDebug($"UpdateDeviceStatusIfExitsts: {LogProtector.Hash(deviceIpAddress)}|{LogProtector.Hash(deviceAdaptorParams.SerialNumber)}|{deviceAdaptorParams.ModelName}: Get Device Status for old device...");

                    var controller = DeviceController.GetController(deviceAdaptorParams);
                    var deviceStatus = await controller.GetDeviceStatusAsync();

                    logger.LogDebug($"UpdateDeviceStatusIfExitsts: {LogProtector.Hash(deviceIpAddress)}|{LogProtector.Hash(deviceAdaptorParams.SerialNumber)}|{deviceAdaptorParams.ModelName}: Result: {deviceStatus}");

                    // The identity check is skipped when the device is already NotConnected, which
                    // avoids another round trip to an unreachable address.
                    if (deviceStatus != DeviceStatus.NotConnected
                        && !await DeviceIdentifier.IsSameDeviceAsync(deviceAdaptorParams, controller))
                    {
                        logger.LogDebug($"UpdateDeviceStatusIfExitsts: {LogProtector.Hash(deviceIpAddress)}|{LogProtector.Hash(deviceAdaptorParams.SerialNumber)}|{deviceAdaptorParams.ModelName}: Device has been changed. Set it's status as NotConnected");

                        deviceStatus = DeviceStatus.NotConnected;
                    }

                    deviceDataAccess.UpdateStatusByIpAddress(deviceIpAddress, deviceStatus);
                }
            }
            catch (Exception ex)
            {
                logger.SecureLogError(ex, $"UpdateDeviceStatusIfExitsts: {LogProtector.Hash(deviceIpAddress)}: Exception occurred");
                // ignore error
            }
        }

        /// <summary>
        /// Resolution through the container is deferred until first use, as it is for most
        /// collaborators below.
        /// </summary>
        private readonly Lazy<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess> lazyDeviceDataAccess = IoC.Instance().GetLazy<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess>();

        private OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess deviceDataAccess => lazyDeviceDataAccess.Value;
        private readonly Lazy<Device.Service.Abstract.IDeviceWorkerService> lazyGwDeviceWorkerService = IoC.Instance().GetLazy<Device.Service.Abstract.IDeviceWorkerService>();
        /// <summary>
        /// Unlike the lazy fields, this SyreVo data access is resolved as soon as the service is
        /// constructed.
        /// </summary>
        private readonly SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess gwDeviceDataAccess = IoC.Instance().Get<SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess>();
        private Device.Service.Abstract.IDeviceWorkerService gwWorkerService => lazyGwDeviceWorkerService.Value;
        private readonly Lazy<ILogger<DiscoveryWorkerService>> lazyLog = IoC.Instance().GetLazy<ILogger<DiscoveryWorkerService>>();
        private ILogger<DiscoveryWorkerService> logger => lazyLog.Value;
        /// <summary>
        /// Set only by the constructors and read only by DiscoverByAddressAsync, which tries the
        /// engines in this collection's order.
        /// </summary>
        private readonly IReadOnlyCollection<IJalrovikDiscoveryEngine> _discoveryEngines;
        private Lazy<IDeviceWorkerService> _lazyDeviceWorkerService = IoC.Instance().GetLazy<IDeviceWorkerService>();
        private IDeviceWorkerService _deviceWorkerService => _lazyDeviceWorkerService.Value;
        private Lazy<IAuditLogManager> auditLogManager = IoC.Instance().GetLazy<IAuditLogManager>();
        private readonly Lazy<IDeviceControllerFactory> lazyFactory = IoC.Instance().GetLazy<IDeviceControllerFactory>();
        private IDeviceControllerFactory factory => lazyFactory.Value;
        private readonly Lazy<IDeviceRegistrationDataAccess> lazyRegistrationDataAccess = IoC.Instance().GetLazy<IDeviceRegistrationDataAccess>();
        private IDeviceRegistrationDataAccess registrationDataAccess => lazyRegistrationDataAccess.Value;
    }
}
