/*
 * Applies a registration's proxy settings to one device through the SOAP device-setting service,
 * and writes only when the device's current HTTP proxy entry differs. SetProxy(RegistrationProxy)
 * first confirms that the device reports HTTP proxy capability. It then reads the current entry,
 * compares it, edits that same entry and sends it back through the private
 * SetProxy(HTTP_PROXY_ENTRY) overload. Credentials are merged into the entry's HTTP-type proxy
 * account, and host and port go to the HTTP or SSL fields depending on the device's current mode.
 * A failed capability check, a missing entry and a failed write each surface as a
 * DeviceRegistrationException.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Extensions.Logging;

using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Ioc;

using SyreVo.AccessDevice.DeviceRegistration.Exceptions;
using SyreVo.AccessDevice.DeviceRegistration.Models;
using SyreVo.AccessDevice.DeviceRegistration.Models.Options;
using KDM.AccessDevice.DeviceController.Core.Services.Soap.DeviceSettingManagement.DeviceSettings;

namespace SyreVo.AccessDevice.DeviceRegistration.WSDL
{
    /// <summary>
    /// Manager for device proxy setting wsdl operations.
    /// </summary>
    internal class DeviceProxyManager
    {
        #region Private fields

        /// <summary>
        /// Used only in log messages, where it always passes through LogProtector.Hash.
        /// </summary>
        private readonly string _deviceId;
        /// <summary>
        /// SOAP client for the device; every capability query, read and write in this class goes
        /// through it.
        /// </summary>
        private readonly IDeviceSettingService _deviceSettingService;
        /// <summary>
        /// Resolved from the IoC container by the field initializer, which runs before the
        /// constructor body, so the container must be set up before an instance is created.
        /// </summary>
        private readonly ILogger<DeviceProxyManager> _logger = IoC.Instance().Get<ILogger<DeviceProxyManager>>();

        #endregion

        #region Constructors

        /// <summary>
        /// Neither argument is checked for null; a null service fails on the first SOAP call in
        /// SetProxy.
        /// </summary>
        internal DeviceProxyManager(string deviceId, IDeviceSettingService deviceSettingService)
        {
            _deviceId = deviceId;
            _deviceSettingService = deviceSettingService;
        }

        #endregion

        /// <summary>
        /// A null proxy means the device's proxy is switched off. Nothing is written when the
        /// device already matches, so a repeated call with the same settings sends only the
        /// capability query and the read.
        /// </summary>
        public void SetProxy(RegistrationProxy proxy)
        {
            _logger.LogDebug("SetProxy(): Device " + LogProtector.Hash(_deviceId));

            // Runs before the read, so a device without HTTP proxy support fails with
            // Wsdl_ProxySettings_NotSupported rather than UnknownError.
            CheckProxyCapability();

            var deviceProxy = GetProxy();

            // A missing entry cannot be edited and sent back; the write reuses the device's own
            // entry so that fields this method never sets keep their values.
            if (deviceProxy == null)
            {
                _logger.LogError("SetProxy(): Device " + LogProtector.Hash(_deviceId) + ", deviceProxy = null");
                throw new DeviceRegistrationException(DeviceRegistrationError.Wsdl_ProxySettings_UnknownError);
            }

            // Resolves to the private static overload below rather than object.Equals, because the
            // argument types match it exactly; returning here avoids a write that would change
            // nothing.
            if (Equals(deviceProxy, proxy))
            {
                _logger.LogDebug("SetProxy(): Device " + LogProtector.Hash(_deviceId) + " already has the same proxy settings");
                return;
            }

            // Only the mode is changed; host, port and accounts stay on the device as they were.
            if (proxy == null)
            {
                _logger.LogDebug("SetProxy(): Device " + LogProtector.Hash(_deviceId) + ", Proxy = null, set PROXY_MODE_TYPE.OFF");
                deviceProxy.proxy_mode = PROXY_MODE_TYPE.PROXY_MODE_TYPE_OFF;
                // The HTTP_PROXY_ENTRY argument selects the private overload, so this is a write,
                // not recursion.
                SetProxy(deviceProxy);
                return;
            }

            // Credentials are applied only when both are given; if either is missing, the device's
            // existing accounts are left unchanged.
            if (proxy.UserName != null && proxy.Password != null)
            {
                SetProxyAccount(deviceProxy, proxy);
            }

            // The device's current mode picks the field set: OFF or MAN_HTTP lead to MAN_HTTP, and
            // any other mode leads to MAN_SSL. Example: a device in OFF given Host "proxy" and
            // Port 8080 ends with proxy_server_name_http "proxy", proxy_port_number_http 8080, and
            // the SSL pair cleared.
            if (deviceProxy.proxy_mode == PROXY_MODE_TYPE.PROXY_MODE_TYPE_OFF ||
                deviceProxy.proxy_mode == PROXY_MODE_TYPE.PROXY_MODE_TYPE_MAN_HTTP)
            {
                deviceProxy.proxy_mode = PROXY_MODE_TYPE.PROXY_MODE_TYPE_MAN_HTTP;
                // The Specified flags mark which optional port is sent; the unused protocol's pair
                // is nulled and zeroed so that only one server remains.
                deviceProxy.proxy_port_number_httpSpecified = true;
                deviceProxy.proxy_port_number_sslSpecified = false;

                deviceProxy.proxy_server_name_http = proxy.Host;
                deviceProxy.proxy_port_number_http = proxy.Port;

                deviceProxy.proxy_server_name_ssl = null;
                deviceProxy.proxy_port_number_ssl = 0;

                deviceProxy.not_use_proxy = proxy.NotUseProxy;
            }
            else
            {
                // Mirrors the branch above on the SSL side, clearing the HTTP pair instead.
                deviceProxy.proxy_mode = PROXY_MODE_TYPE.PROXY_MODE_TYPE_MAN_SSL;
                deviceProxy.proxy_port_number_httpSpecified = false;
                deviceProxy.proxy_port_number_sslSpecified = true;

                deviceProxy.proxy_server_name_ssl = proxy.Host;
                deviceProxy.proxy_port_number_ssl = proxy.Port;

                deviceProxy.proxy_server_name_http = null;
                deviceProxy.proxy_port_number_http = 0;

                deviceProxy.not_use_proxy = proxy.NotUseProxy;
            }

            // The script object is edited only when the device returned one; no script entry is
            // created.
            if (deviceProxy.proxy_auto_configuration_script != null)
            {
                deviceProxy.proxy_auto_configuration_script.script_enable = ON_OFF_TYPE.ON_OFF_TYPE_OFF;
                deviceProxy.proxy_auto_configuration_script.script_enableSpecified = true;
            }

            // Manual settings are written with auto-detection off; the chained assignment sets
            // both proxy_auto_detect_settingSpecified and proxy_modeSpecified to true.
            deviceProxy.proxy_auto_detect_setting = ON_OFF_TYPE.ON_OFF_TYPE_OFF;
            deviceProxy.proxy_auto_detect_settingSpecified = deviceProxy.proxy_modeSpecified = true;

            SetProxy(deviceProxy);
        }

        /// <summary>
        /// A null request matches when the device is OFF. Otherwise the device must not be OFF, and
        /// host, port, HTTP-account credentials and NotUseProxy must all agree. Only the HTTP
        /// server fields are compared, not the SSL ones.
        /// </summary>
        private static bool Equals(HTTP_PROXY_ENTRY deviceProxy, RegistrationProxy setProxy)
        {
            if (setProxy == null)
            {
                return deviceProxy.proxy_mode == PROXY_MODE_TYPE.PROXY_MODE_TYPE_OFF;
            }

            // Only the first account with HTTP service type counts, which is the same one
            // SetProxyAccount edits.
            var deviceAccount = deviceProxy.proxy_account?.FirstOrDefault(acc => acc.service_type == SERVICE_TYPE.SERVICE_TYPE_HTTP);

            // With no HTTP account, any supplied credential means a difference. If both
            // credentials are null, the comparison below sees null against null and can still
            // match. Example: equal host and port, no credentials and no account give true.
            if (deviceAccount == null)
            {
                if (setProxy.UserName != null || setProxy.Password != null)
                    return false;
            }

            return deviceProxy.proxy_mode != PROXY_MODE_TYPE.PROXY_MODE_TYPE_OFF &&
                setProxy.Host == deviceProxy.proxy_server_name_http &&
                   setProxy.Port == deviceProxy.proxy_port_number_http &&
                    setProxy.UserName == deviceAccount?.user_name &&
                     setProxy.Password == deviceAccount?.password &&
                      setProxy.NotUseProxy == deviceProxy.not_use_proxy;
        }

        /// <summary>
        /// Sends the entry as the HTTP proxy network setting. A null response or any non-success
        /// result becomes Wsdl_ProxySettings_UnknownError; the device's result code is only logged
        /// and is not mapped through ErrorConverter.
        /// </summary>
        private void SetProxy(HTTP_PROXY_ENTRY proxy)
        {
            _logger.LogDebug($"SetProxy(): Device {LogProtector.Hash(_deviceId)}, proxy: {proxy?.proxy_mode}");

            var response = _deviceSettingService.set_network_setting(new set_network_settingRequest
            {
                type = NETWORK_SETTING_ENTRY_TYPE.NETWORK_SETTING_ENTRY_TYPE_HTTP_PROXY,
                information = new NETWORK_SETTING_ENTRY { http_proxy = proxy }
            });

            _logger.LogDebug($"SetProxy(): Device {LogProtector.Hash(_deviceId)}, result: {response?.result}");

            if (response == null || response.result != RESULT_CODE_TYPE.RESULT_CODE_TYPE_SUCCESS)
            {
                throw new DeviceRegistrationException(DeviceRegistrationError.Wsdl_ProxySettings_UnknownError);
            }
        }

        /// <summary>
        /// Updates the first HTTP-type account directly, or appends a new one when none exists;
        /// accounts of other service types are kept.
        /// </summary>
        private void SetProxyAccount(HTTP_PROXY_ENTRY deviceProxy, RegistrationProxy registrationProxy)
        {
            _logger.LogDebug("SetProxyAccount(): Device:" + LogProtector.Hash(_deviceId));

            var deviceAccount = deviceProxy.proxy_account?.FirstOrDefault(a => a.service_type == SERVICE_TYPE.SERVICE_TYPE_HTTP);

            if (deviceAccount != null)
            {
                deviceAccount.user_name = registrationProxy.UserName;
                deviceAccount.password = registrationProxy.Password;
                deviceAccount.service_typeSpecified = true;
                _logger.LogDebug("SetProxyAccount(): Device:" + LogProtector.Hash(_deviceId) + ", RM account=" + deviceAccount.user_name);
            }
            else
            {
                _logger.LogDebug("SetProxyAccount(): Device:" + LogProtector.Hash(_deviceId) + ", Add RM account");
                // A null array starts a fresh list, and the rebuilt array replaces the old one on
                // the entry.
                List<PROXY_ACCOUNT_ENTRY> proxyList = deviceProxy.proxy_account?.ToList() ?? new List<PROXY_ACCOUNT_ENTRY>();
                proxyList.Add(new PROXY_ACCOUNT_ENTRY
                                  {
                                      service_type = SERVICE_TYPE.SERVICE_TYPE_HTTP,
                                      user_name = registrationProxy.UserName,
                                      password = registrationProxy.Password,
                                      service_typeSpecified = true
                                  });
                deviceProxy.proxy_account = proxyList.ToArray();
            }
        }

        /// <summary>
        /// Returns null when the response, its information or its http_proxy is missing; SetProxy
        /// treats null as an error.
        /// </summary>
        private HTTP_PROXY_ENTRY GetProxy()
        {
            return _deviceSettingService.get_network_setting(new get_network_settingRequest
            {
                type = NETWORK_SETTING_ENTRY_TYPE.NETWORK_SETTING_ENTRY_TYPE_HTTP_PROXY,
            })?.information?.http_proxy;
        }

        /// <summary>
        /// Throws Wsdl_ProxySettings_NotSupported on a null response or any non-success result; the
        /// capability details in the response are not otherwise inspected.
        /// </summary>
        private void CheckProxyCapability()
        {
            var proxyCapability = _deviceSettingService.get_network_setting_capability(new get_network_setting_capabilityRequest
            {
                type = NETWORK_SETTING_ENTRY_TYPE.NETWORK_SETTING_ENTRY_TYPE_HTTP_PROXY
            });

            _logger.LogDebug($"CheckProxyCapability(): Device {LogProtector.Hash(_deviceId)}, capability result = {proxyCapability?.result}");

            if (proxyCapability == null || proxyCapability.result != RESULT_CODE_TYPE.RESULT_CODE_TYPE_SUCCESS)
            {
                throw new DeviceRegistrationException(DeviceRegistrationError.Wsdl_ProxySettings_NotSupported);
            }
        }
    }
}
