/*
 * Discovers devices reached through a local device agent at one IP address. It fetches the serial
 * numbers there, then builds a DeviceModel for each one by reading properties through a per-serial
 * UsbDeviceController. A device is dropped if its brand is empty or if its generated id is in the
 * deleted list. The result is the kept devices plus a DiscoveryTarget summarising the first of
 * them. Property reads go through DevicePropertiesGetter, which turns any failure into null, so
 * one bad property leaves a field empty instead of aborting discovery.
 */
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.UsbDevice;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Worker.Discovery.Service.Abstract;
using SyreVo.Worker.Discovery.Service.Exceptions;
using SyreVo.Worker.Discovery.Service.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using OBROVIK.Utility.Ioc;

namespace SyreVo.Worker.Discovery.Service.Engines
{
    internal class LdaDiscoveryEngine : IJalrovikDiscoveryEngine
    {
        /// <summary>
        /// Resolved from IoC on first use and shared by every instance, including the nested
        /// getter, which logs through it.
        /// </summary>
        private static readonly Lazy<ILogger<LdaDiscoveryEngine>> lazyLog = IoC.Instance().GetLazy<ILogger<LdaDiscoveryEngine>>();
        private static ILogger<LdaDiscoveryEngine> logger => lazyLog.Value;
        private readonly Lazy<IDeviceControllerFactory> lazyFactory = IoC.Instance().GetLazy<IDeviceControllerFactory>();
        private IDeviceControllerFactory factory => lazyFactory.Value;

        /// <summary>
        /// Returns true without contacting the address, so the SNMP check never rules out an LDA
        /// target.
        /// </summary>
        public Task<bool> CheckSnmpResponceAsync(IPAddress ipAddress, DeviceConnectionParams connectionParams) => Task.FromResult(true);

        /// <summary>
        /// Throws NoDeviceConnectionException when GetSerialNumbers finds nothing or times out;
        /// otherwise the engine name is "LDA".
        /// </summary>
        public async Task<(List<DiscoveredDeviceInfo> Devices, DiscoveryTarget DiscoveryTarget, string DiscoveryEngine)> GetInitialDeviceDataAsync(IPAddress ipAddress, DeviceConnectionParams connectionParams, IReadOnlyCollection<string> deletedDeviceIds)
        {
            var serialNumbers = GetSerialNumbers(ipAddress);
            string discoveryEngine = serialNumbers.Count() > 0 ? "LDA" : null;
            var devices = new List<DiscoveredDeviceInfo>();
            // Process each serial number in array.
            foreach (var serialNumber in serialNumbers)
            {
                // Each serial number gets its own controller with no port name, addressed by IP
                // and serial.
                var controller = new UsbDeviceController(portName: null, deviceIp: ipAddress.ToString(), serialNumber: serialNumber);
                var getter = new DevicePropertiesGetter(controller);

                // Update data
                var device = new DeviceModel
                {
                    ConnParams = new DeviceConnectionParams(),
                    IsConnectedViaLocalDeviceAgent = true,
                    SerialNumber = serialNumber,
                    Firmware = new DeviceFirmware(),

                    BrandName = await getter.GetString(DPROP.KDMPGetDeviceManufacturer),
                    MACAddress = await getter.GetString(DPROP.KDMPGetDeviceMACAddress),
                    OemBrandName = await getter.GetString(DPROP.KDMPGetDeviceVendorName),
                };

                // isOem needs a Jalrovik brand plus a non-empty vendor name that is not Jalrovik.
                // For example, a Jalrovik brand with an empty vendor gives false.
                var isJalrovik = DiscoveryHelper.IsJalrovik(device.BrandName);
                var isOem = isJalrovik && !string.IsNullOrEmpty(device.OemBrandName) && !DiscoveryHelper.IsJalrovik(device.OemBrandName);

                // The id is computed before the skip checks because the deleted-device check below
                // compares against it.
                device.DeviceId =
                    DiscoveryHelper.GenerateDeviceId(
                        isJalrovik,
                        isOem,
                        hpCompatibilityMode: false,
                        isDaDevice: false,
                        serialNumber,
                        device.MACAddress,
                        device.IsConnectedViaLocalDeviceAgent);

                // The brand, MAC and vendor reads above have already been made even for devices
                // skipped here.
                if (string.IsNullOrWhiteSpace(device.BrandName))
                {
                    logger.LogDebug($"Device skipped {ipAddress} - brandName is empty");
                    continue;
                }

                // Exact, case-sensitive match against the ids the caller marked as deleted.
                if (deletedDeviceIds.Any(d => d == device.DeviceId))
                {
                    var error = $"IP address {ipAddress} was skipped during discovering for a device with id = {device.DeviceId} has been deleted";
                    logger.LogDebug($"GetInitialDeviceDataAsync(): {error}");
                    continue;
                }

                // The remaining properties are read only for devices that passed both skip checks.
                device.BaseModelName = await getter.GetString(DPROP.KDMPGetDeviceModelName2);
                device.ModelName = await getter.GetString(DPROP.KDMPGetDeviceModelName);
                device.IpAddress = controller.IpAddress;
                device.SortableIpAddress = OBROVIK.Utility.Common.Common.IpHelper.GetConvertedIpAddress(ipAddress);
                device.Status = await controller.GetDeviceStatusAsync();
                device.HostName = await getter.GetString(DPROP.KDMPGetDeviceDNSHostName);
                device.Firmware.SystemFirmware = await getter.GetString(DPROP.KDMPGetDeviceFirmwareVersion);
                device.Firmware.EngineFirmware = await getter.GetString(DeviceControllerProperties.DEV_ENGINEFIRMWARE);
                // These flags are true whenever the read returned any non-null string, whatever
                // its value; a failed read gives false.
                device.IsDuplexSupported = await getter.GetString(DPROP.KDMPGetDuplex) != null;
                device.IsColorSupported = await getter.GetString(DPROP.KDMPGetDeviceType) != null;


                var discoveredInfo = new DiscoveredDeviceInfo
                {
                    Device = device,
                    RegistrationType = RegistrationType.Inapplicable,
                    ConnectionType = ConnectionType.USB,
                    IsWsdlSupported = false,
                    WsdConnection = WsdConnection.Inapplicable,
                };
                devices.Add(discoveredInfo);
            }

            // All three fields stay null when every device was skipped.
            var discoveryTarget = new DiscoveryTarget
            {
                ModelName = devices.FirstOrDefault()?.Device.ModelName,
                HostName = devices.FirstOrDefault()?.Device.HostName,
                SerialNumber = devices.FirstOrDefault()?.Device.SerialNumber,
            };
            return (devices, discoveryTarget, discoveryEngine);
        }

        /// <summary>
        /// Blocking on .Result wraps failures in an AggregateException, which is why
        /// IsOperationTimeOut walks inner exceptions.
        /// </summary>
        private string[] GetSerialNumbers(IPAddress ipAddress)
        {
            var serialNumbers = new string[] { };
            try
            {
                serialNumbers = UsbDeviceController.GetDevicesSerialNumbers(ipAddress.ToString()).Result;
            }
            catch (Exception ex)
            {
                if (IsOperationTimeOut(ex))
                {
                    // The original exception's text is appended to the message rather than kept as
                    // an inner exception.
                    throw new NoDeviceConnectionException("Timeout. No LDA devices found at " + ipAddress + ex);
                }
                // Non-timeout failures propagate unchanged.
                throw;
            }
            if (serialNumbers.Length == 0)
            {
                throw new NoDeviceConnectionException("No LDA devices found at " + ipAddress);
            }
            // Serial numbers are logged as LogProtector hashes, not raw values.
            logger.LogDebug($"LDA ip={ipAddress} devices found: {string.Join(",", serialNumbers?.Select(x => LogProtector.Hash(x)))}");
            return serialNumbers;
        }

        // Handle unexpected timeout for LDA device
        private bool IsOperationTimeOut(Exception ex, int depth = 0)
        {
            // This covers the case where recursion passes a missing inner exception.
            if (ex == null)
            {
                return false;
            }

            // Only native error code 12002 counts as a timeout.
            if (ex is Win32Exception winException && (uint)winException.NativeErrorCode == 12002)
            {
                return true;
            };
            var innerException = ex.InnerException;
            // At most the top exception and five nested levels are examined: the call at depth 5
            // checks its exception, then returns false here.
            if ((null == innerException) || (depth >= 5))
            {
                return false;
            }
            depth++;
            return IsOperationTimeOut(innerException, depth);
        }

        /// <summary>
        /// Wraps one controller so each property read returns a string or null instead of throwing.
        /// </summary>
        private class DevicePropertiesGetter
        {
            private readonly UsbDeviceController _controller;
            public DevicePropertiesGetter(UsbDeviceController controller)
            {
                _controller = controller;
            }

            public async Task<string> GetString(int propertyId)
            {
                try
                {
                    // Yields null when the result is not a RequestResult or has no string value.
                    return (await _controller.GetPropertyAsync<object>(propertyId) as RequestResult)?.StringValue;
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed, so callers only ever see null on
                    // failure.
                    logger.LogError($"GetStringProperty({propertyId}, {_controller.IpAddress}) error " + ex);
                    return null;
                }
            }

            public async Task<int?> GetInt(int propertyId)
            {
                var strVal = await GetString(propertyId);
                // Returns null for a failed read or non-integer text. For example, "42" gives 42
                // and "4x" gives null.
                return strVal != null && int.TryParse(strVal, out var val) ? (int?)val : null;
            }
        }
    }
}
