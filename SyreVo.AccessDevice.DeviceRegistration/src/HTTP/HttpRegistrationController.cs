/*
 * Registers a device by first logging in through one of two web login forms, then posting a
 * registration form over the same HttpClient, so that the session cookies from the login go with
 * the post. Every failure becomes a DeviceRegistrationException carrying a
 * DeviceRegistrationError: a missing server URL, failed authentication, an HTTP status error, a
 * network error, a timeout, an answer that is not XML, or a result code other than success.
 * Authentication runs synchronously, before the first await in RegisterAsync.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Ioc;
using SyreVo.AccessDevice.DeviceRegistration.Exceptions;
using SyreVo.AccessDevice.DeviceRegistration.Models;
using SyreVo.AccessDevice.DeviceRegistration.Models.Options;
using NDomDevice = OBROVIK.Utility.DomainModel.Device;

namespace SyreVo.AccessDevice.DeviceRegistration.HTTP
{
    /// <summary>
    /// Registers a device (device agent 1.0) with the remote service through the device's web server: logs in as an
    /// administrator (Command Center RX form, else the older Command Center form) and posts the registration form.
    /// The device answers &lt;result&gt;code&lt;/result&gt;: "success", or the name of the <see cref="DeviceRegistrationError"/>.
    /// </summary>
    public class HttpRegistrationController
    {
        /// <summary>
        /// Appended to the BaseUrl of whichever authentication manager logged in, so the post goes
        /// to the same scheme and host as the login.
        /// </summary>
        private const string RegistrationPath = "/remote/registration.cgi";
        /// <summary>
        /// Compared case-insensitively, so "SUCCESS" also counts as success.
        /// </summary>
        private const string SuccessCode = "success";
        private readonly ILogger<HttpRegistrationController> _logger = IoC.Instance().Get<ILogger<HttpRegistrationController>>();
        private readonly string _deviceId;
        private readonly string _hostName;
        private readonly NDomDevice.DeviceAdaptorParams _adaptorParams;

        public HttpRegistrationController(string deviceId, string hostName, NDomDevice.DeviceAdaptorParams adaptorParams)
        {
            _deviceId = deviceId;
            _hostName = hostName;
            _adaptorParams = adaptorParams;
        }

        public async Task RegisterAsync(RegistrationOptions options)
        {
            // Null options also land here, because options?.ServerUrl is then null; in both cases
            // nothing is sent to the device.
            if (string.IsNullOrEmpty(options?.ServerUrl))
                throw new DeviceRegistrationException(DeviceRegistrationError.ServerUrlIsMissing);

            // The login must happen before the post, because the session cookies live in the
            // manager's Client, and the post below uses that same client.
            var authenticationManager = Authenticate();

            // All eleven keys are always sent, and any missing value becomes an empty string. The
            // port is written only when a proxy is given: a proxy with Port 8080 sends "8080", and
            // no proxy sends "".
            var parameters = new Dictionary<string, string>
            {
                { "server_url", options.ServerUrl },
                { "access_code", options.AccessCode ?? string.Empty },
                { "host_name", _hostName ?? string.Empty },
                { "description", options.Description ?? string.Empty },
                { "user_name", options.Credentials?.UserName ?? string.Empty },
                { "password", options.Credentials?.Password ?? string.Empty },
                { "proxy_host", options.Proxy?.Host ?? string.Empty },
                { "proxy_port", options.Proxy == null ? string.Empty : options.Proxy.Port.ToString() },
                { "proxy_user", options.Proxy?.UserName ?? string.Empty },
                { "proxy_password", options.Proxy?.Password ?? string.Empty },
                { "not_use_proxy", options.Proxy?.NotUseProxy ?? string.Empty }
            };

            string answer;
            try
            {
                // Sent with the manager's Client, so its cookies and its 10-second timeout apply
                // to this post.
                using (var response = await authenticationManager.Client.PostAsync(authenticationManager.BaseUrl + RegistrationPath, new FormUrlEncodedContent(parameters)))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        _logger.LogError($"RegisterAsync(): Device {LogProtector.Hash(_deviceId)} answered {(int)response.StatusCode}");
                        // This exception is not caught by the handlers below, so a non-success
                        // status reaches the caller as HttpError.
                        throw new DeviceRegistrationException(DeviceRegistrationError.HttpError);
                    }
                    answer = await response.Content.ReadAsStringAsync();
                }
            }
            catch (HttpRequestException ex)
            {
                _logger.SecureLogError(ex, $"RegisterAsync(): Device {_deviceId:hash} did not answer the registration");
                throw new DeviceRegistrationException(DeviceRegistrationError.NetworkProblem);
            }
            catch (TaskCanceledException ex)
            {
                // HttpClient reports its timeout as a TaskCanceledException, so this is where an
                // answer that arrives too late becomes ConnectionTimeout.
                _logger.SecureLogError(ex, $"RegisterAsync(): Device {_deviceId:hash} did not answer the registration in time");
                throw new DeviceRegistrationException(DeviceRegistrationError.ConnectionTimeout);
            }

            string code;
            try
            {
                // Value joins the text of the root element and all of its descendants, and Trim
                // removes the padding; for example "<result> success </result>" gives "success".
                // An empty or non-XML answer throws and is mapped below.
                code = XElement.Parse(answer).Value?.Trim();
            }
            catch (Exception ex)
            {
                _logger.SecureLogError(ex, $"RegisterAsync(): Device {_deviceId:hash} answered no XML");
                throw new DeviceRegistrationException(DeviceRegistrationError.ResponseNotContainXmlData);
            }

            _logger.LogDebug($"RegisterAsync(): Device {LogProtector.Hash(_deviceId)}, registration result = {code}");
            if (!string.Equals(code, SuccessCode, StringComparison.OrdinalIgnoreCase))
            {
                // Any other code is read as the name of a DeviceRegistrationError. The match is
                // case-sensitive because ignoreCase is not passed, and a numeric string also
                // parses. A code that does not parse becomes UnknownError.
                throw new DeviceRegistrationException(Enum.TryParse<DeviceRegistrationError>(code, out var error)
                    ? error
                    : DeviceRegistrationError.UnknownError);
            }
        }

        private HttpAuthenticationManager Authenticate()
        {
            // The Command Center RX form is tried first.
            HttpAuthenticationManager manager = new CcrxAuthenticationManager(_deviceId, _adaptorParams);
            HttpAuthenticationResult result;
            try
            {
                result = manager.Authenticate();
            }
            catch (DeviceRegistrationException e) when (e.Error != DeviceRegistrationError.Http_Authorization_AccessDenied)
            {
                // Reached for any DeviceRegistrationException except AccessDenied. AccessDenied
                // means the login form answered and refused the credentials, so that case
                // propagates without a second attempt, while other failures lead to the older
                // form.
                _logger.LogDebug($"Authenticate(): Device {LogProtector.Hash(_deviceId)} has no Command Center RX login ({e.Error}), trying Command Center");
                manager = new CcAuthenticationManager(_deviceId, _adaptorParams);
                // No filter applies here, so a failure of the second form propagates to the caller
                // as it is.
                result = manager.Authenticate();
            }

            // A login that succeeded with rights below administrator is still refused, with the
            // same AccessDenied error.
            if (!result.IsSufficient)
                throw new DeviceRegistrationException(DeviceRegistrationError.Http_Authorization_AccessDenied);

            return manager;
        }
    }
}
