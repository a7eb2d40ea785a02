/*
 * Switches a device into remote maintenance mode through its device setting service and optionally
 * sets the maintenance connection mode. It also probes whether the device's maintenance service
 * answers at all. Both SOAP clients are supplied by the caller and used as given.
 * TryEnableMaintenanceMode reads the current setting first and writes only when the mode is OFF.
 * It then polls IsMaintenanceModeEnabled until the device reports ON, and only after that sends
 * the connection mode. Non-success write results raise DeviceRegistrationException, while read
 * failures and other exceptions yield false.
 */
using System;
using KDM.AccessDevice.DeviceController.Core.Services.Soap.DeviceInformationManagement.DeviceMaintance;
using KDM.AccessDevice.DeviceController.Core.Services.Soap.DeviceSettingManagement.DeviceSettings;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Common;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Ioc;
using SyreVo.AccessDevice.DeviceRegistration.Exceptions;
using RESULT_CODE_TYPE = KDM.AccessDevice.DeviceController.Core.Services.Soap.DeviceSettingManagement.DeviceSettings.RESULT_CODE_TYPE;

namespace SyreVo.AccessDevice.DeviceRegistration.WSDL
{
    /// <summary>
    /// Holds one device id and the two SOAP clients that every method talks to.
    /// </summary>
    internal class DeviceMaintenanceManager
    {
        private readonly ILogger<DeviceMaintenanceManager> _logger = IoC.Instance().Get<ILogger<DeviceMaintenanceManager>>();
        private readonly MaintenanceService _maintenanceService;
        private readonly DeviceSettingService _deviceSettingService;
        private readonly string _deviceId;

        public DeviceMaintenanceManager(string deviceId, MaintenanceService maintenanceService, DeviceSettingService deviceSettingService)
        {
            _deviceId = deviceId;
            _maintenanceService = maintenanceService;
            _deviceSettingService = deviceSettingService;
        }

        /// <summary>
        /// Only whether get_service_information completes without throwing decides the result. The
        /// response content is not inspected.
        /// </summary>
        public bool IsRegistrationSupported()
        {
            try
            {
                var response = _maintenanceService.get_service_information(new get_service_informationRequest() { });
                _logger.LogDebug("IsRegistrationSupported(): Device " + LogProtector.Hash(_deviceId) + " supports registration");
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including a timeout or connection error, is treated as the device
                // lacking registration support.
                _logger.SecureLogError(ex, $"IsRegistrationSupported(): Device {_deviceId:hash} doesn't support registration: exception occurred");
            }
            return false;
        }

        /// <summary>
        /// Returns false if the settings cannot be read, the mode never reports ON, or an
        /// unexpected exception occurs. Non-success write results throw instead.
        /// </summary>
        public bool TryEnableMaintenanceMode(ConnectionMode? connectionMode)
        {
            try
            {
                _logger.LogDebug("TryEnableMaintenanceMode(): Device " + LogProtector.Hash(_deviceId));
                // A device whose maintenance settings cannot be read is reported as not enabled,
                // without any write being attempted.
                if (!TryGetDeviceMaintenanceSettings(out var maintenanceSettings))
                {
                    return false;
                }

                // A device already reporting ON skips both the write and the polling and goes
                // straight to the connection mode step.
                if (maintenanceSettings.remote_maintenance_mode == ON_OFF_TYPE.OFF)
                {
                    var setSettingsRequest = new set_system_settingRequest
                    {
                        type = SYSTEM_SETTING_ENTRY_TYPE.REMOTE_MAINTENANCE,
                        information = new SYSTEM_SETTING_ENTRY
                        {
                            remote_maintenance_setting = new REMOTE_MAINTENANCE_SETTING_ENTRY
                            {
                                remote_maintenance_mode = ON_OFF_TYPE.ON,
                                remote_maintenance_modeSpecified = true
                            }
                        }
                    };
                    var response = _deviceSettingService.set_system_setting(setSettingsRequest);
                    _logger.LogDebug($"TryEnableMaintenanceMode(): Device {LogProtector.Hash(_deviceId)}, enable maintenance result = {response.result}");
                    if (response.result != RESULT_CODE_TYPE.SUCCESS)
                    {
                        throw new DeviceRegistrationException(ErrorConverter.Convert(response.result));
                    }

                    // Polls through RetryInvoker with two seconds and 15 as its timing arguments,
                    // accepting a true result. If the device never reports ON, the method returns
                    // false and the connection mode is not sent.
                    if (!RetryInvoker.InvokeOperation(IsMaintenanceModeEnabled, TimeSpan.FromSeconds(2), 15, result => result))
                    {
                        return false;
                    }
                }

                // A separate request carries only connect_mode, so this write is made after
                // maintenance mode is confirmed ON. A null connectionMode leaves the device's
                // connection mode unchanged.
                if (connectionMode.HasValue)
                {
                    var setSettingsRequest = new set_system_settingRequest
                    {
                        type = SYSTEM_SETTING_ENTRY_TYPE.REMOTE_MAINTENANCE,
                        information = new SYSTEM_SETTING_ENTRY
                        {
                            remote_maintenance_setting = new REMOTE_MAINTENANCE_SETTING_ENTRY
                            {
                                connect_mode = connectionMode.Value.ToWsdlDeviceConnectionMode(),
                                connect_modeSpecified = true
                            }
                        }
                    };
                    var response = _deviceSettingService.set_system_setting(setSettingsRequest);
                    _logger.LogDebug($"TryEnableMaintenanceMode(): Device {LogProtector.Hash(_deviceId)}, set connection mode result = {response.result}");
                    if (response.result != RESULT_CODE_TYPE.SUCCESS)
                    {
                        throw new DeviceRegistrationException(ErrorConverter.Convert(response.result));
                    }
                }

                return true;
            }
            catch (DeviceRegistrationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _logger.SecureLogError(ex, $"TryEnableMaintenanceMode(): Unable to enable maintenance mode for device {_deviceId:hash}: exception occurred");
            }
            return false;
        }

        /// <summary>
        /// A failed settings read counts as not enabled, so the retry loop keeps polling instead of
        /// stopping.
        /// </summary>
        private bool IsMaintenanceModeEnabled()
        {
            var result = TryGetDeviceMaintenanceSettings(out var maintenanceSettings)
                                 ? maintenanceSettings.remote_maintenance_mode == ON_OFF_TYPE.ON : false;
            _logger.LogDebug($"IsMaintenanceModeEnabled(): Device {LogProtector.Hash(_deviceId)}, isMmModeEnabled = {result}");
            return result;
        }

        /// <summary>
        /// Exceptions from get_system_setting are not caught here and reach the caller. On a false
        /// return, the out value is null.
        /// </summary>
        private bool TryGetDeviceMaintenanceSettings(out REMOTE_MAINTENANCE_SETTING_ENTRY maintenanceSettings)
        {
            var response = _deviceSettingService.get_system_setting(new get_system_settingRequest
            {
                type = SYSTEM_SETTING_ENTRY_TYPE.REMOTE_MAINTENANCE
            });

            // The null checks come before the result check, so a missing response or missing
            // section returns false without dereferencing null.
            if (response?.information?.remote_maintenance_setting == null)
            {
                _logger.LogWarning("TryGetDeviceMaintenanceSettings(): Maintenance mode is disabled for device " + LogProtector.Hash(_deviceId) + ": response information = null");
                maintenanceSettings = null;
                return false;
            }

            // Even when the settings section is present, a non-success result discards it, so
            // callers never act on data from a failed read.
            if (response.result != RESULT_CODE_TYPE.SUCCESS)
            {
                _logger.LogWarning("TryGetDeviceMaintenanceSettings(): Maintenance mode is disabled for device " + LogProtector.Hash(_deviceId) + ": response result != SUCCESS");
                maintenanceSettings = null;
                return false;
            }

            maintenanceSettings = response.information.remote_maintenance_setting;
            _logger.LogDebug($"TryGetDeviceMaintenanceSettings(): Device {LogProtector.Hash(_deviceId)}, maintenanceModeStatus = {maintenanceSettings.remote_maintenance_mode}");
            return true;
        }
    }
}
