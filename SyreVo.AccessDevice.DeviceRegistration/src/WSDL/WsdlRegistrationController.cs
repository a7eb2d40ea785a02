/*
 * Registers a device over its SOAP services in a fixed order: login, check that registration is
 * supported, enable maintenance mode, set the proxy, register, and finally log out. Both
 * RegisterAsync overloads run the synchronous Register on the thread pool; they differ only in
 * whether a connection mode is passed on. The two service clients share the login's user token and
 * the scheme it used. Logout runs in a finally block, so it is attempted even when a step throws.
 */
using System;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController.Core.Services.Soap;
using KDM.AccessDevice.DeviceController.Core.Services.Soap.DeviceInformationManagement.DeviceMaintance;
using KDM.AccessDevice.DeviceController.Core.Services.Soap.DeviceSettingManagement.DeviceSettings;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.Ioc;
using SyreVo.AccessDevice.DeviceRegistration.Exceptions;
using SyreVo.AccessDevice.DeviceRegistration.Helpers;
using SyreVo.AccessDevice.DeviceRegistration.Models;
using SyreVo.AccessDevice.DeviceRegistration.Models.Options;
using MaintenanceResult = KDM.AccessDevice.DeviceController.Core.Services.Soap.DeviceInformationManagement.DeviceMaintance.RESULT_CODE_TYPE;

namespace SyreVo.AccessDevice.DeviceRegistration.WSDL
{
    /// <summary>
    /// Registers a device (device agent 1.2 and later) with the remote service over the device's SOAP services: login,
    /// remote maintenance mode on (with the connection mode for 1.4 and later), the device's proxy, the registration
    /// itself, logout.
    /// </summary>
    public class WsdlRegistrationController
    {
        /// <summary>
        /// Assigned to the Timeout of both service clients in CreateService.
        /// </summary>
        private const int ServiceTimeout = 10000;
        private readonly ILogger<WsdlRegistrationController> _logger = IoC.Instance().Get<ILogger<WsdlRegistrationController>>();
        private readonly string _deviceId;
        private readonly DeviceAdaptorParams _adaptorParams;

        public WsdlRegistrationController(string deviceId, DeviceAdaptorParams adaptorParams)
        {
            _deviceId = deviceId;
            _adaptorParams = adaptorParams;
        }

        public Task RegisterAsync(RegistrationOptions options)
        {
            // The overload without a connection mode passes null on to TryEnableMaintenanceMode.
            return Task.Run(() => Register(options, null));
        }

        public Task RegisterAsync(RegistrationOptions options, ConnectionMode connectionMode)
        {
            return Task.Run(() => Register(options, connectionMode));
        }

        private void Register(RegistrationOptions options, ConnectionMode? connectionMode)
        {
#pragma warning disable CS0618
            var authenticationManager = new DeviceAuthenticationManager(_deviceId, _adaptorParams);
#pragma warning restore CS0618
            // Login sits outside the try, so when it throws there is no token and no logout is
            // attempted.
            var authentication = authenticationManager.Login();
            try
            {
                var maintenanceService = CreateService(new MaintenanceService(), authentication);
                var deviceSettingService = CreateService(new DeviceSettingService(), authentication);

                var maintenanceManager = new DeviceMaintenanceManager(_deviceId, maintenanceService, deviceSettingService);
                // Support is checked before any setting on the device is changed.
                if (!maintenanceManager.IsRegistrationSupported())
                    throw new DeviceRegistrationException(DeviceRegistrationError.Wsdl_Maintenance_NotSupported);

                if (!maintenanceManager.TryEnableMaintenanceMode(connectionMode))
                    throw new DeviceRegistrationException(DeviceRegistrationError.Wsdl_Maintenance_CapabilityError);

                // The proxy is set before register_service is called, and options.Proxy is passed
                // through as it is, including null.
                new DeviceProxyManager(_deviceId, deviceSettingService).SetProxy(options.Proxy);

                var response = maintenanceService.register_service(new register_serviceRequest
                {
                    server_url = options.ServerUrl,
                    access_code = options.AccessCode,
                    description = options.Description,
                    user_name = options.Credentials?.UserName,
                    password = options.Credentials?.Password
                });
                _logger.LogDebug($"Register(): Device {LogProtector.Hash(_deviceId)}, registration result = {response?.result}");
                // A null response is reported as Wsdl_UnknownError.
                if (response == null)
                    throw new DeviceRegistrationException(DeviceRegistrationError.Wsdl_UnknownError);
                if (response.result != MaintenanceResult.SUCCESS)
                    throw new DeviceRegistrationException(ErrorConverter.Convert(response.result));
            }
            finally
            {
                try
                {
                    authenticationManager.Logout(authentication.Response.usertoken);
                }
                catch (Exception ex)
                {
                    // A logout failure is logged and swallowed, so it cannot replace an exception
                    // already thrown from the try block.
                    _logger.SecureLogError(ex, $"Register(): Logout from device {_deviceId:hash} failed");
                }
            }
        }

        private T CreateService<T>(T service, WsdlAuthenticationResult authentication) where T : SoapServiceClient
        {
            service.Url = DeviceHelper.GetUrl(_adaptorParams, service.Url, authentication.WasSslUsed);
            service.Timeout = ServiceTimeout;
            // When the login returned no token, UserToken is set to null.
            service.UserToken = authentication.Response.usertoken?.token;
            return service;
        }
    }
}
