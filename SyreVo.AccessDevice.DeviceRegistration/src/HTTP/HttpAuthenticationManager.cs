using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Ioc;
using SyreVo.AccessDevice.DeviceRegistration.Exceptions;
using SyreVo.AccessDevice.DeviceRegistration.Helpers;
using SyreVo.AccessDevice.DeviceRegistration.Models;
using NDomDevice = OBROVIK.Utility.DomainModel.Device;

namespace SyreVo.AccessDevice.DeviceRegistration.HTTP
{
    /// <summary>
    /// Logs in to the device's web server with its login form. The device answers a login by redirecting to the form's
    /// success file (or its failure file) and gives the session's rights in the "level" cookie. The session cookies
    /// stay in <see cref="Client"/> for the requests that follow.
    /// </summary>
    public abstract class HttpAuthenticationManager
    {
        private const string AccessLevelCookie = "level";
        private readonly ILogger<HttpAuthenticationManager> _logger = IoC.Instance().Get<ILogger<HttpAuthenticationManager>>();
        private readonly string _deviceId;
        private readonly CookieContainer _cookies = new CookieContainer();

        protected HttpAuthenticationManager(string deviceId, NDomDevice.DeviceAdaptorParams adaptorParams)
        {
            _deviceId = deviceId;
            AdaptorParams = adaptorParams;
            BaseUrl = DeviceHelper.GetWebUrl(adaptorParams, adaptorParams.IsUseSSL);
            Client = new HttpClient(new HttpClientHandler
            {
                CookieContainer = _cookies,
                ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator
            })
            {
                Timeout = TimeSpan.FromSeconds(10)
            };
        }

        protected NDomDevice.DeviceAdaptorParams AdaptorParams { get; }

        internal string BaseUrl { get; }

        internal HttpClient Client { get; }

        protected abstract string SuccessFile { get; }

        public virtual HttpAuthenticationResult Authenticate()
        {
            if (TryAuthenticate(AdaptorParams.LoginUserName, AdaptorParams.LoginPassword, LoginType.Local, out var loginResult, out var isSufficient))
                return new HttpAuthenticationResult(isSufficient);

            throw new DeviceRegistrationException(GetError(loginResult));
        }

        /// <summary>
        /// Posts the login form. <paramref name="loginResult"/> is the session's access level, null when the web server gave
        /// no usable answer. True when logged in.
        /// </summary>
        protected bool TryAuthenticate(string login, string password, LoginType type, out HttpAccessLevel? loginResult, out bool isSufficient)
        {
            isSufficient = false;
            loginResult = null;
            var url = GetLoginUrl(BaseUrl);
            try
            {
                using (var response = Client.PostAsync(url, new FormUrlEncodedContent(BuildRequestParameters(login ?? string.Empty, password ?? string.Empty, type))).GetAwaiter().GetResult())
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        _logger.LogDebug($"TryAuthenticate(): Device {LogProtector.Hash(_deviceId)} answered {(int)response.StatusCode} to the login ({type})");
                        return false;
                    }
                    var landedOn = response.RequestMessage?.RequestUri?.AbsolutePath;
                    var level = _cookies.GetCookies(new Uri(BaseUrl))[AccessLevelCookie]?.Value;
                    loginResult = ParseAccessLevel(level, string.Equals(landedOn, SuccessFile, StringComparison.OrdinalIgnoreCase));
                }
            }
            catch (Exception ex)
            {
                _logger.SecureLogError(ex, $"TryAuthenticate(): Login to device {_deviceId:hash} failed: exception occurred");
                return false;
            }

            _logger.LogDebug($"TryAuthenticate(): Device {LogProtector.Hash(_deviceId)}, login type {type}, access level {loginResult}");
            isSufficient = loginResult == HttpAccessLevel.Administrator;
            return loginResult != HttpAccessLevel.NonAuthorized;
        }

        protected DeviceRegistrationError GetError(HttpAccessLevel? loginResult)
        {
            return loginResult == null
                ? (AdaptorParams.IsUseSSL ? DeviceRegistrationError.DeviceAuthenticationFailedHttpstartable : DeviceRegistrationError.DeviceAuthenticationFailedHttpNotStartable)
                : DeviceRegistrationError.Http_Authorization_AccessDenied;
        }

        /// <summary>
        /// The rights the device gave: none unless the login reached the success file; there, the level the device names
        /// (name or number), or administrator when it names none.
        /// </summary>
        protected virtual HttpAccessLevel ParseAccessLevel(string level, bool doesResponseSuccess)
        {
            if (!doesResponseSuccess)
                return HttpAccessLevel.NonAuthorized;

            if (level == null)
                return HttpAccessLevel.Administrator;

            return Enum.TryParse<HttpAccessLevel>(level, true, out var accessLevel) && Enum.IsDefined(accessLevel)
                ? accessLevel
                : HttpAccessLevel.NonAuthorized;
        }

        protected abstract Dictionary<string, string> BuildRequestParameters(string login, string password, LoginType type);

        protected abstract string GetLoginUrl(string url);
    }
}
