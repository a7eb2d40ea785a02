/*
 * Logs a device in over its SOAP authentication service to obtain a user token, and logs that
 * token out again. Login calls GetToken, which sends each candidate login request from
 * EnumerateAttempsOfLoginRequests in turn. If no response arrives over plain HTTP, Login repeats
 * the attempt over SSL. Logout sends the token through LogoutToken and tries the other transport
 * if the first gets no response. Each failure is logged with the device id hashed and then raised
 * as a DeviceRegistrationException.
 */
using System;
using System.Collections.Generic;
using KDM.AccessDevice.DeviceController.Core.Services.Soap.AuthenticationAuthorization;
using KMWSDL.PasswordEncrypt;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.Ioc;
using SyreVo.AccessDevice.DeviceRegistration.Exceptions;
using SyreVo.AccessDevice.DeviceRegistration.Helpers;
using SyreVo.AccessDevice.DeviceRegistration.Models;

namespace SyreVo.AccessDevice.DeviceRegistration.WSDL
{
    [Obsolete("Use IWsdDeviceAuthenticator instead")]
    internal class DeviceAuthenticationManager
    {
        /// <summary>
        /// Resolved from the IoC container each time an instance is created, rather than passed to
        /// the constructor.
        /// </summary>
        private readonly ILogger<DeviceAuthenticationManager> _logger = IoC.Instance().Get<ILogger<DeviceAuthenticationManager>>();
        private readonly string _deviceId;
        private readonly DeviceAdaptorParams _adaptorParams;

        public DeviceAuthenticationManager(string deviceId, DeviceAdaptorParams adaptorParams)
        {
            _deviceId = deviceId;
            _adaptorParams = adaptorParams;
        }

        /// <summary>
        /// A null response means every request attempt threw. A non-null response that is not
        /// SUCCESS is mapped through ErrorConverter. The returned result records the transport that
        /// actually produced the response.
        /// </summary>
        internal WsdlAuthenticationResult Login()
        {
            var useSsl = _adaptorParams.IsUseSSL;
            var response = GetToken(_deviceId, _adaptorParams, useSsl);
            // The SSL fallback runs only when the device is configured without SSL. A failed SSL
            // attempt is not retried over plain HTTP.
            if (response == null && !useSsl)
            {
                // The assignment inside the argument flips useSsl before the call. For example,
                // with IsUseSSL false and no first response, the retry uses SSL, and useSsl stays
                // true so that WsdlAuthenticationResult reports SSL.
                response = GetToken(_deviceId, _adaptorParams, useSsl = !useSsl);
            }
            if (response == null)
            {
                _logger.LogError("Login(): Failed for device " + LogProtector.Hash(_deviceId) + ": response = null");
                // The error code follows the configured IsUseSSL, not the transport tried last.
                throw new DeviceRegistrationException(_adaptorParams.IsUseSSL
                    ? DeviceRegistrationError.DeviceAuthenticationFailedHttpstartable
                    : DeviceRegistrationError.DeviceAuthenticationFailedHttpNotStartable);
            }
            if (response.result != RESULT_CODE_TYPE.SUCCESS)
            {
                _logger.LogError($"Login(): Failed for device {LogProtector.Hash(_deviceId)}: response result = {response.result}");
                throw new DeviceRegistrationException(ErrorConverter.Convert(response.result));
            }
            _logger.LogDebug("Login(): Operation succeeded");

            return new WsdlAuthenticationResult(response, useSsl);
        }

        /// <summary>
        /// A null token makes the call a no-op. Otherwise the logout must come back as SUCCESS, or
        /// a DeviceRegistrationException is thrown.
        /// </summary>
        internal void Logout(USERTOKEN_ENTRY token)
        {
            if (token != null)
            {
                var useSsl = _adaptorParams.IsUseSSL;
                var response = LogoutToken(token, _deviceId, _adaptorParams, useSsl);
                if (response == null)
                {
                    // Unlike Login, the opposite transport is tried whichever mode is configured.
                    response = LogoutToken(token, _deviceId, _adaptorParams, !useSsl);
                }
                if (response == null)
                {
                    _logger.LogError("Logout(): Failed for device " + LogProtector.Hash(_deviceId) + ": response = null");
                    throw new DeviceRegistrationException(useSsl
                        ? DeviceRegistrationError.DeviceAuthenticationFailedHttpstartable
                        : DeviceRegistrationError.DeviceAuthenticationFailedHttpNotStartable);
                }
                if (response.result != RESULT_CODE_TYPE.SUCCESS)
                {
                    _logger.LogError($"Logout(): Failed for device {LogProtector.Hash(_deviceId)}: response result = {response.result}");
                    throw new DeviceRegistrationException(ErrorConverter.Convert(response.result));
                }
                _logger.LogDebug("Logout(): Operation succeeded");
            }
        }

        /// <summary>
        /// Each call builds a fresh service client whose URL is derived from the adaptor parameters
        /// and the chosen transport.
        /// </summary>
        private login_systemResponse GetToken(string deviceId, DeviceAdaptorParams adaptorParams, bool useSsl)
        {
            var service = new AuthenticationAuthorizationService();
            service.Url = DeviceHelper.GetUrl(adaptorParams, service.Url, useSsl);
            service.Timeout = 10000; //10 Sec

            login_systemResponse response = null;
            // Attempts run in order, and the loop stops at the first SUCCESS, so later credentials
            // are not tried after a successful login.
            foreach (var request in EnumerateAttempsOfLoginRequests(adaptorParams))
            {
                try
                {
                    response = service.login_system(request);
                    if (response.result == RESULT_CODE_TYPE.SUCCESS)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // An exception leaves response holding the previous attempt's value. For
                    // example, if the first request returns a non-success result and the second
                    // throws, that first non-success response is returned.
                    _logger.SecureLogError(ex, $"GetToken(): Failed for device {deviceId:hash}, useSsl = {useSsl}: exception occurred");
                }
            }
            // The value is null only when every attempt threw. Otherwise it is the last response
            // received, which may be a failure.
            return response;
        }

        /// <summary>
        /// Requests are produced lazily, so the second request is not built if the first login
        /// succeeds.
        /// </summary>
        private IEnumerable<login_systemRequest> EnumerateAttempsOfLoginRequests(DeviceAdaptorParams adaptorParams = null)
        {
            //First time for device web server login/password
            //For backward compatibility.
            yield return new login_systemRequest()
            {
                userid = "RSAdmin",
                password = new PasswordEncrypt().getPasswordString("RSAdmin", "RSAdmin"),
                authentication_method = AUTHENTICATION_TYPE.PASSWORD,
                authentication_methodSpecified = true
            };

            // Without adaptor parameters, only the fixed built-in credentials are tried.
            if (adaptorParams != null)
            {
                //Second time form RS credentials
                yield return new login_systemRequest()
                {
                    userid = adaptorParams.LoginUserName,
                    password = new PasswordEncrypt().getPasswordString(adaptorParams.LoginUserName, adaptorParams.LoginPassword),
                    authentication_method = AUTHENTICATION_TYPE.PASSWORD,
                    authentication_methodSpecified = true
                };
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the call fails, so the caller can tell "no answer"
        /// apart from a non-success result.
        /// </summary>
        private logout_systemResponse LogoutToken(USERTOKEN_ENTRY token, string deviceId, DeviceAdaptorParams adaptorParams, bool useSsl)
        {
            var service = new AuthenticationAuthorizationService();
            service.Url = DeviceHelper.GetUrl(adaptorParams, service.Url, useSsl);
            service.Timeout = 10000; //10 Sec

            var request = new logout_systemRequest
            {
                usertoken = token
            };

            try
            {
                return service.logout_system(request);
            }

            catch (Exception ex)
            {
                _logger.SecureLogError(ex, $"GetToken(): Failed for device {deviceId:hash}, useSsl = {useSsl}: exception occurred");
            }
            return null;
        }
    }
}
