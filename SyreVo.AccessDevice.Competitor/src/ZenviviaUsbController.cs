using BriroVan.Engine;
using BriroVan.Engine.Data;
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using KDM.AccessDevice.DeviceController.Core.ExtraParams;
using KDM.AccessDevice.DeviceController.Core.PropertyStorage;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.Ioc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.Caching;
using System.Threading.Tasks;

namespace SyreVo.AccessDevice.Competitor
{
    /// <summary>
    /// Device controller for Zenvivia agent that is connected to host with Type USB contol device via USB cable.
    /// </summary>
    internal class ZenviviaUsbController : IDeviceController, IZenviviaUsbController
    {
        private readonly Lazy<ILogger<ZenviviaUsbController>> lazyLog = IoC.Instance().GetLazy<ILogger<ZenviviaUsbController>>();

        private IPAddress _ip;
        private EngineParameters _zenviviaConnParams;
        private Lazy<IEnumerable<ZENVIVIADevice>> _usbZenviviaDevices;
        private CompetitorDeviceController _controller;
        private ILogger<ZenviviaUsbController> log => lazyLog.Value;

        public string IpAddress { get; private set; }
        public ZenviviaUsbController(AdaptorParams adaptorParams)
        {
            Init(adaptorParams);
            LazyDiscoverDevices();
        }

        public ZenviviaUsbController(AdaptorParams adaptorParams, string serial)
        {
            if (serial == null)
                throw new ArgumentNullException(nameof(serial));
            Init(adaptorParams);
            SetLazyUsbZenviviaDevice(serial, adaptorParams.AdaptorSnmpParams.Address);
            LazyDiscoverDevices();
        }

        private void Init(AdaptorParams adaptorParams)
        {
            IPAddress ip;
            if (!IPAddress.TryParse(adaptorParams.AdaptorSnmpParams.Address, out ip))
                throw new ArgumentException("IP address not set");
            _ip = ip;
            IpAddress = ip.ToString();
            _zenviviaConnParams = ZENVIVIAHelper.ToEngineParameters(adaptorParams);
            log.LogDebug($"{nameof(Init)} controller created for ip {ip}");
        }

        #region IDeviceController

        /// <summary>
        /// Get serial numbers of devices, connected to ZENVIVIA agent
        /// </summary>
        /// <returns>An serial numbers of connected devices.</returns>
        public IList<string> GetSerialNumbers()
        {
            log.LogDebug($"{nameof(GetSerialNumbers)} Obtaining discovered serial numbers");
            return _usbZenviviaDevices.Value.Select(d => d.SerialNumber).ToList();
        }

        /// <summary>
        /// Get device property with device serial
        /// </summary>
        /// <param name="serial">Device serial</param>
        /// <param name="devProperty">One of <see cref="DeviceProperty"/> enum values</param>
        /// <returns>Value of specified device property</returns>
        /// <exception cref="ArgumentNullException">Serial is null</exception>
        /// <exception cref="Exception">No device found with specified serial</exception>
        public object GetProperty(string serial, int devProperty)
        {
            log.LogDebug($"{nameof(GetProperty)} Serial {serial}, property {devProperty}");
            if (serial == null)
                throw new ArgumentNullException(nameof(serial));
            ChangeTargetDevice(serial);
            return _controller.GetProperty(devProperty);
        }

        /// <summary>
        /// Get device connection state with device serial
        /// </summary>
        /// <param name="serial">Device serial</param>
        /// <returns>Status of the device with specified serial</returns>
        /// <exception cref="ArgumentNullException">Serial is null</exception>
        /// <exception cref="Exception">No device found with specified serial</exception>
        public object GetDeviceStatus(string serial)
        {
            log.LogDebug($"{nameof(GetDeviceStatus)} Get connection status for {serial}");
            if (serial == null)
                throw new ArgumentNullException(nameof(serial));
            ChangeTargetDevice(serial);
            return GetDeviceStatus();
        }

        #endregion

        private void ChangeTargetDevice(string serial)
        {
            var target = _usbZenviviaDevices.Value.FirstOrDefault(d => d.SerialNumber == serial);
            if (target == null)
                throw new Exception($"ChangeTargetDevice() Device SN:{LogProtector.Hash(serial)} not found among discovered devices on host {IpAddress}");
            _controller = new CompetitorDeviceController(new Lazy<ZENVIVIADevice>(() => target));
            log.LogDebug($"ChangeTargetDevice(): Target device SN:{LogProtector.Hash(serial)} Host:{_ip} is set");
        }

        private void SetLazyUsbZenviviaDevice(string serial, string ip)
        {
            var lazyUsbDevice = new Lazy<ZENVIVIADevice>(() =>
            {
                ObjectCache cache = MemoryCache.Default;
                if (!(cache[ip] is ZENVIVIAAuditData zenviviaReport))
                {
                    var sw = Stopwatch.StartNew();
                    using (BriroVanProxy proxy = BriroVanPool<BriroVanProxy>.HodlProxy)
                    {
                        log.LogInformation($"CollectUsbDeviceData: {_ip}: Serial {serial}: Acquiring {proxy.DomainName} proxy: {sw.ElapsedMilliseconds} ms");
                        log.LogDebug($"CollectUsbDeviceData: {_ip}: Serial {LogProtector.Hash(serial)}: ZenviviaAgentTimeout: {_zenviviaConnParams.ZenviviaAgentTimeout}," +
                                                    $" HttpTimeout: {_zenviviaConnParams.HttpTimeout}," +
                                                    $" SnmpCommunity: {LogProtector.Protect(_zenviviaConnParams.SnmpCommunity)}," +
                                                    $" SnmpTimeout: {_zenviviaConnParams.SnmpTimeout}," +
                                                    $" ThreadsLimit: {_zenviviaConnParams.ThreadsLimit}," +
                                                    $" SnmpV3Credentials: {LogProtector.Protect(_zenviviaConnParams.SnmpV3Credentials)}");
                        sw.Restart();
                        zenviviaReport = proxy.CollectUsbDevicesData(_ip, _zenviviaConnParams, serial);
                        cache.Set(ip, zenviviaReport, DateTimeOffset.Now.AddMinutes(30));
                        sw.Stop();
                        log.LogInformation($"CollectUsbDeviceData: {_ip}: Serial {LogProtector.Hash(serial)}: Completed within {sw.ElapsedMilliseconds} ms");
                        log.LogDebug($"CollectUsbDeviceData: {_ip}: Serial {LogProtector.Hash(serial)}: Result: {zenviviaReport.Serialize()}");
                    }
                }
                foreach (var each in zenviviaReport.Devices)
                {
                    if (each.SerialNumber == serial)
                        return each;
                }
                throw new Exception($"Usb device SN:{LogProtector.Hash(serial)} not found among discovered devices. Check Usb connection");
            });
            _controller = new CompetitorDeviceController(lazyUsbDevice);
        }

        private void LazyDiscoverDevices()
        {
            _usbZenviviaDevices = new Lazy<IEnumerable<ZENVIVIADevice>>(() =>
            {
                ObjectCache cache = MemoryCache.Default;
                if (!(cache[$"{_ip}_discover"] is IEnumerable<ZENVIVIADevice> zenviviaDeviceList))
                {
                    var sw = Stopwatch.StartNew();
                    using (BriroVanProxy proxy = BriroVanPool<BriroVanProxy>.HodlProxy)
                    {
                        log.LogInformation($"DiscoverandPollUsbDevices: {_ip}: Acquiring {proxy.DomainName} proxy: {sw.ElapsedMilliseconds} ms");
                        log.LogDebug($"DiscoverandPollUsbDevices: {_ip}: ZenviviaAgentTimeout: {_zenviviaConnParams.ZenviviaAgentTimeout}," +
                                                    $" HttpTimeout: {_zenviviaConnParams.HttpTimeout}," +
                                                    $" SnmpCommunity: {LogProtector.Protect(_zenviviaConnParams.SnmpCommunity)}," +
                                                    $" SnmpTimeout: {_zenviviaConnParams.SnmpTimeout}," +
                                                    $" ThreadsLimit: {_zenviviaConnParams.ThreadsLimit}," +
                                                    $" SnmpV3Credentials: {LogProtector.Protect(_zenviviaConnParams.SnmpV3Credentials)}");
                        sw.Restart();
                        zenviviaDeviceList = proxy.DiscoverandPollUsbDevices(_ip, _zenviviaConnParams);
                        sw.Stop();
                        log.LogInformation($"DiscoverandPollUsbDevices: {_ip}: Completed within {sw.ElapsedMilliseconds} ms");
                        log.LogDebug($"DiscoverandPollUsbDevices: {_ip}: Result: {zenviviaDeviceList.Serialize()}");
                        cache.Set($"{_ip}_discover", zenviviaDeviceList, DateTimeOffset.Now.AddMinutes(30));
                    }
                }
                return zenviviaDeviceList;
            });
        }

        #region IController

        /// <summary>
        /// Get device property
        /// </summary>
        /// <param name="propID">One of <see cref="DeviceProperty"/> enum values</param>
        /// <param name="additionalParams">Additional params if needed</param>
        /// <returns>Value of specified device property</returns>
        /// <exception cref="PropertyNotSupportedException">Return null for this property.</exception>
        public object GetProperty(int propID, Hashtable additionalParams)
        {
            try
            {
                var result = _controller.GetProperty(propID, additionalParams);
                return result != null ? new RequestResult(result) : result;
            }
            catch (PropertyNotSupportedException ex)
            {
                log.LogError(ex, $"{nameof(GetProperty)}: {ex.Message}. Ip = {_ip}");
                return null;
            }
        }

        /// <summary>
        /// User don't have permission to set device properties
        /// </summary>
        /// <param name="propID">One of <see cref="DeviceProperty"/> enum values</param>
        /// <param name="val">Property value</param>
        /// <param name="additionalParams">Additional params if needed</param>
        /// <exception cref="NotSupportedException">No permissions</exception>
        public object SetProperty(int propID, object val, Hashtable additionalParams) => throw new NotSupportedException();

        /// <summary>
        /// Get device property
        /// </summary>
        /// <param name="devProperty">One of <see cref="DeviceProperty"/> enum values</param>
        /// <returns>Value of specified device property</returns>
        /// <exception cref="PropertyNotSupportedException">Return null for this property.</exception>
        public object GetProperty(int devProperty)
            => GetProperty(devProperty, null);

        public Task<object> GetPropertyAsync(int devProperty) => Task.FromResult(GetProperty(devProperty, null));

        public Task<object> GetPropertyAsync(int devProperty, Hashtable additionalParams) => Task.FromResult(GetProperty(devProperty, additionalParams));

        public Task<DeviceStatus> GetDeviceStatusAsync() => Task.FromResult(GetDeviceStatus());

        public MpsDeviceStatus? GetMpsDeviceStatus() => null;

        public bool? MpsCountersPolledSuccessfuly() => null;

        public bool? MpsConsumablesPolledSuccessfuly() => null;

        /// <summary>
        /// User don't have permission to set device properties
        /// </summary>
        /// <param name="propID">One of <see cref="DeviceProperty"/> enum values</param>
        /// <param name="val">Property value</param>
        /// <exception cref="NotSupportedException">No permissions</exception>
        public object SetProperty(int propID, object val) => throw new NotSupportedException();

        /// <summary>
        /// Remove all cached SNMP data
        /// Used when device configuration changed (SNMP, IP...)
        /// </summary>
        public void ClearCache() => _controller.ClearCache();

        /// <summary>
        /// User don't have permission to set device properties
        /// </summary>
        /// <param name="props">Properties and Values to set</param>
        /// <exception cref="NotSupportedException">No permissions</exception>
        public List<object> SetProperties(Dictionary<int, object> props) => throw new NotSupportedException();

        /// <summary>
        /// User don't have permission to set device properties
        /// </summary>
        /// <param name="props">Properties and Values to set</param>
        /// <param name="additionalParams">Additional params if needed</param>
        /// <exception cref="NotSupportedException">No permissions</exception>
        public List<object> SetProperties(Dictionary<int, object> props, Dictionary<int, Hashtable> additionalParams) => throw new NotSupportedException();

        /// <summary>
        /// Some devices may support waking up using SNMP packets
        /// </summary>
        public void WakeUp() => _controller.WakeUp();

        /// <summary>
        /// Get device connection state by current controller state
        /// </summary>
        /// <returns>Current device status</returns>
        public DeviceStatus GetDeviceStatus()
        {
            DeviceStatus status = DeviceStatus.Unknown;
            try
            {
                status = _controller.GetDeviceStatus();
            }
            catch (Exception e)
            {
                log.LogError(e, $"{nameof(GetDeviceStatus)} Device status is not available. Ip = {_ip}");
            }
            return status;
        }
        #endregion
    }
}
