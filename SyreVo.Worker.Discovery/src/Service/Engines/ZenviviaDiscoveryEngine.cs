/*
 * Finds the devices attached over USB to the host at the given IP address and builds one
 * DiscoveredDeviceInfo for each serial number the USB controller reports. A controller is created
 * from adaptor parameters built from the connection params and the address. Each serial is then
 * queried for numbered properties, filtered on brand name and the deleted-device ids, and turned
 * into a DeviceModel. The logger and the controller factory come lazily from the IoC container.
 * The out discovery target is taken from the first accepted device.
 */
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Common;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Worker.Discovery.Service.Abstract;
using SyreVo.Worker.Discovery.Service.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace SyreVo.Worker.Discovery.Service.Engines
{
    internal class ZenviviaDiscoveryEngine : IJalrovikDiscoveryEngine
    {
        /// <summary>
        /// Numeric property ids passed to GetProperty with a serial. Each result is cast with "as",
        /// so a value of another type becomes null rather than throwing.
        /// </summary>
        private const int BrandNameProperty = 5041;
        private const int MacAddressProperty = 5016;
        private const int OemBrandNameProperty = 5117;
        private const int BaseModelNameProperty = 5004;
        private const int ModelNameProperty = 5003;
        private const int HostNameProperty = 5021;
        private const int SystemFirmwareProperty = 5014;
        private const int EngineFirmwareProperty = 5015;
        private const int DuplexSupportedProperty = 5187;
        private const int PrintColorSupportedProperty = 5006;

        /// <summary>
        /// Both lazies resolve from the container on first access, not when the engine is
        /// constructed.
        /// </summary>
        private readonly Lazy<ILogger<ZenviviaDiscoveryEngine>> lazyLog = IoC.Instance().GetLazy<ILogger<ZenviviaDiscoveryEngine>>();
        private ILogger<ZenviviaDiscoveryEngine> logger => lazyLog.Value;

        private readonly Lazy<IDeviceControllerFactory> lazyFactory = IoC.Instance().GetLazy<IDeviceControllerFactory>();
        private IDeviceControllerFactory factory => lazyFactory.Value;

        /// <summary>
        /// Returns true for any input without contacting the address.
        /// </summary>
        public bool CheckSnmpResponce(IPAddress ipAddress, DeviceConnectionParams connectionParams)
        {
            return true;
        }

        /// <summary>
        /// Throws if no controller can be created. Otherwise it returns the accepted devices, which
        /// may be an empty list, and always assigns discoveryTarget.
        /// </summary>
        public List<DiscoveredDeviceInfo> GetInitialDeviceData(IPAddress ipAddress,
            DeviceConnectionParams connectionParams,
            IReadOnlyCollection<string> deletedDeviceIds,
            out DiscoveryTarget discoveryTarget)
        {
            logger.LogDebug($"GetInitialDeviceData(): Starting Zenvivia USB discovery on host {ipAddress}");
            var discovery = new List<DiscoveredDeviceInfo>();

            var adaptorParams = DiscoveryHelper.ConnectionParamsToAdaptorParams(connectionParams, ipAddress);
            IZenviviaUsbController usbController = factory.GetUsbController(adaptorParams);
            if (usbController == null)
            {
                throw new Exception("Could not create USB controller");
            }

            IList<string> serialNumbers = usbController.GetSerialNumbers();
            foreach (string serial in serialNumbers)
            {
                // The serial is hashed before logging so the raw value is not written to the log.
                logger.LogDebug("GetInitialDeviceData(): Processing discovered USB device serial: " + LogProtector.Hash(serial));

                var device = new DeviceModel()
                {
                    ConnParams = new DeviceConnectionParams(),
                    Firmware = new DeviceFirmware()
                };

                // Set before the id is generated, because GenerateDeviceId below receives this
                // flag.
                device.IsConnectedViaLocalDeviceAgent = true;
                device.SerialNumber = serial;
                device.BrandName = usbController.GetProperty(serial, BrandNameProperty) as string;
                // A missing, non-string or whitespace brand name skips the serial before any other
                // property is read.
                if (string.IsNullOrWhiteSpace(device.BrandName))
                {
                    logger.LogDebug($"Device skipped {ipAddress} - brandName is empty");
                    continue;
                }

                device.MACAddress = usbController.GetProperty(serial, MacAddressProperty) as string;
                device.OemBrandName = usbController.GetProperty(serial, OemBrandNameProperty) as string;
                var bNameBool = DiscoveryHelper.IsJalrovik(device.BrandName);
                // A null OEM brand name counts as false without calling IsJalrovik.
                var oemBrandNameBool = (device.OemBrandName != null) ? DiscoveryHelper.IsJalrovik(device.OemBrandName) : false;
                var snmpServerReadCommunity = false;

                // The SNMP community flag is always false on this path. The id depends on the
                // brand flags, serial, MAC and agent flag, so it must be computed before the
                // deleted-id check.
                device.DeviceId = DiscoveryHelper.GenerateDeviceId(bNameBool, oemBrandNameBool, snmpServerReadCommunity, false, serial, device.MACAddress, device.IsConnectedViaLocalDeviceAgent);

                // Exact string comparison. A deleted device is skipped before its remaining
                // properties are queried.
                if (deletedDeviceIds.Any(d => d == device.DeviceId))
                {
                    string message = $"IP address {ipAddress} was skipped during discovering for a device with id = {device.DeviceId} has been deleted";
                    logger.LogDebug("GetInitialDeviceData(): " + message);
                    continue;
                }

                device.BaseModelName = usbController.GetProperty(serial, BaseModelNameProperty) as string;
                device.ModelName = usbController.GetProperty(serial, ModelNameProperty) as string;

                // Every device found under one host gets that host's address, so several USB
                // devices can share one IP.
                device.IpAddress = ipAddress.ToString();
                device.SortableIpAddress = IpHelper.GetConvertedIpAddress(ipAddress);

                // The raw status value is cast straight to DeviceStatus with no range check.
                device.Status = (DeviceStatus)usbController.GetDeviceStatus(serial);
                device.HostName = usbController.GetProperty(serial, HostNameProperty) as string;

                device.Firmware.SystemFirmware = usbController.GetProperty(serial, SystemFirmwareProperty) as string;
                device.Firmware.EngineFirmware = usbController.GetProperty(serial, EngineFirmwareProperty) as string;

                // True whenever the property comes back as a boxed int, even 0. A null or non-int
                // result gives false.
                device.IsDuplexSupported = (usbController.GetProperty(serial, DuplexSupportedProperty) as int?).HasValue;

                string colorSupported = usbController.GetProperty(serial, PrintColorSupportedProperty) as string;
                // Case-sensitive exact match. For example, "color" or null both give false.
                device.IsColorSupported = (colorSupported == "Color");

                var discoveredDevice = new DiscoveredDeviceInfo()
                {
                    Device = device,
                    RegistrationType = DiscoveryHelper.IsJalrovik(device.BrandName) ?
                        RegistrationType.StandardizeBrandNameTag : RegistrationType.UserTag,
                    ConnectionType = ConnectionType.DFE,
                    IsWsdlSupported = false
                };

                discovery.Add(discoveredDevice);
            }

            // With no accepted devices, all three fields are null.
            discoveryTarget = new DiscoveryTarget()
            {
                ModelName = discovery.FirstOrDefault()?.Device.ModelName,
                HostName = discovery.FirstOrDefault()?.Device.HostName,
                SerialNumber = discovery.FirstOrDefault()?.Device.SerialNumber,
            };

            return discovery;
        }
    }
}
