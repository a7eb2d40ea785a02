/*
 * Reads a device's proxy configuration through an IDeviceController. One string property gives the
 * mode, which GetProxyModeType maps from fixed strings. The mode decides which pair of property
 * ids supplies the host and port, while user name and password come from the same two ids in both
 * modes. An off or unrecognized mode returns null, except that a null or empty mode string returns
 * an empty settings object flagged HasError. Controller errors are logged and rethrown.
 */
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.DeviceController.Extensions;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using System;
using System.Threading.Tasks;

namespace SyreVo.Worker.Discovery.Extractors
{
    public class DeviceProxyExtractor
    {
        /// <summary>
        /// Device controller for name 'KMWSDeviceController'
        /// </summary>
        private readonly IDeviceController _controller;

        /// <summary>
        /// Logger
        /// </summary>
        private ILogger<DeviceProxyExtractor> logger => lazyLog.Value;

        /// <summary>
        /// Lazy serivce to work with logging
        /// </summary>
        private readonly Lazy<ILogger<DeviceProxyExtractor>> lazyLog = IoC.Instance().GetLazy<ILogger<DeviceProxyExtractor>>();

        /// <summary>
        /// Constructor with params
        /// </summary>
        /// <param name="controller">device controller</param>
        public DeviceProxyExtractor(IDeviceController controller)
        {
            // A null controller is rejected here, so ExtractAsync can use it without checks.
            _controller = controller ?? throw new ArgumentNullException(nameof(controller));
        }

        /// <summary>
        /// Receiving proxy status
        /// </summary>        
        /// <returns></returns>
        public async Task<ProxySettings> ExtractAsync()
        {
            ProxySettings proxy = null;

            try
            {
                // The mode property is read first because its value decides which property ids are
                // read next.
                string kmwsProxy = await _controller.GetStringPropertyAsync(10430);
                DeviceSettings.PROXY_MODE_TYPE proxyModeType = GetProxyModeType(kmwsProxy);

                logger.LogDebug($"Extract() device proxy mode is {proxyModeType}");

                switch (proxyModeType)
                {
                    // The two enabled modes differ only in the property ids read for host and
                    // port.
                    case DeviceSettings.PROXY_MODE_TYPE.DIFFERENT:
                        {
                            proxy = new ProxySettings();
                            proxy.HostName = await _controller.GetStringPropertyAsync(10437);
                            proxy.Port = await _controller.GetIntegerPropertyAsync(10438);
                            proxy.UserName = await _controller.GetStringPropertyAsync(60026);
                            proxy.Password = await _controller.GetStringPropertyAsync(60027);
                            logger.SecureLogDebug($"Extract(): Extrated HTTPS proxy settings {$"{proxy.HostName}:{proxy.Port}":secure}");
                        }
                        break;
                    case DeviceSettings.PROXY_MODE_TYPE.SAME:
                        {
                            proxy = new ProxySettings();
                            proxy.HostName = await _controller.GetStringPropertyAsync(10434);
                            proxy.Port = await _controller.GetIntegerPropertyAsync(10435);
                            proxy.UserName = await _controller.GetStringPropertyAsync(60026);
                            proxy.Password = await _controller.GetStringPropertyAsync(60027);
                            logger.SecureLogDebug($"Extract(): Extrated HTTP proxy settings {$"{proxy.HostName}:{proxy.Port}":secure}");
                        }
                        break;
                    default:
                        break;
                }

                // A null or empty mode string maps to OFF, so proxy is still null here and a new
                // object is created that carries only HasError. For example, "" gives HasError
                // true, while "Off" returns null.
                if (string.IsNullOrEmpty(kmwsProxy))
                {
                    proxy = proxy ?? new ProxySettings();
                    proxy.HasError = true;
                }
            }
            catch (Exception ex)
            {
                logger.SecureLogError(ex, $"Extract(): Error occured during device proxy extraction");
                // Rethrowing keeps the original stack trace after the error is logged.
                throw;
            }

            return proxy;
        }

        /// <summary>
        /// The match is exact and case-sensitive. Null, lowercase such as "onsame", or any other
        /// string falls to the default and gives OFF.
        /// </summary>
        public DeviceSettings.PROXY_MODE_TYPE GetProxyModeType(string value)
        {
            switch (value)
            {
                case "Off":
                    {
                        return DeviceSettings.PROXY_MODE_TYPE.OFF;
                    }
                case "OnDifferent":
                    {
                        return DeviceSettings.PROXY_MODE_TYPE.DIFFERENT;
                    }
                case "OnSame":
                    {
                        return DeviceSettings.PROXY_MODE_TYPE.SAME;
                    }
                default:
                    {
                        return DeviceSettings.PROXY_MODE_TYPE.OFF;
                    }
            }
        }
    }
}
