using SyreVo.Utility.DomainModel.DeviceRegistration;
using System.Collections.Generic;
using SyreVo.Utility.DomainModel.DeviceRegistration.Enums;
using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;
using OBROVIK.Utility.DomainModel.Device;

namespace SyreVo.DataAccess.Data.Abstract
{
    /// <summary>
    /// Defines interface to device registration data access of information for use in Domain layer.
    /// </summary>
    public interface IDeviceRegistrationDataAccess
    {
        /// <summary>
        /// Gets the device authentication tokens for the device.
        /// </summary>
        /// <param name="deviceId">Device ID.</param>
        AuthenticationTokens GetAuthenticationTokens(string deviceId);

        /// <summary>
        /// Saves the authentication tokens for the device.
        /// </summary>
        /// <param name="deviceId">Device ID.</param>
        /// <param name="authenticationTokens">Authentication tokens.</param>
        void SaveAuthenticationTokens(string deviceId, AuthenticationTokens authenticationTokens);

        /// <summary>
        /// Gets the data that is needed to create a device registration result when the device registration could not be
        /// completed.
        /// </summary>
        /// <param name="deviceId">The id of the device to be registered</param>
        DeviceRegistrationData GetDataToRegisterDevice(string deviceId);

        /// <summary>
        /// Gets the device registration status, if any, for the device with the given deviceId.
        /// </summary>
        /// <param name="deviceId">The device ID.</param>
        /// <returns>The device registration status; or <c>null</c> if the device is not known in the U-One.</returns>
        DeviceRegistrationStatus GetDeviceRegistrationStatus(string deviceId);

        /// <summary>
        /// Gets the registration statuses for all given devices.
        /// </summary>
        /// <param name="deviceIds">Device IDs.</param>
        IEnumerable<DeviceRegistrationStatus> GetRegistrationStatuses(IEnumerable<string> deviceIds);

        /// <summary>
        /// Updates the device registration status when an operation for a device has finished.
        /// </summary>
        /// <param name="registrationResult">The registration result.</param>
        void UpdateDeviceRegistrationStatus(DeviceRegistrationResult registrationResult);

        /// <summary>
        /// Gets devices registered by the task
        /// </summary>
        /// <param name="taskId">task Id</param>
        RegisteredDevicesInTask GetDevicesRegisteredByTask(int taskId);


        /// <summary>
        /// Gets the information of device that is needed to start device registration.
        /// </summary>
        /// <param name="deviceId">Device id.</param>
        DeviceRegistrationInfo GetDeviceRegistrationInfo(string deviceId);

        /// <summary>
        /// Gets the permissions to perform device registration.
        /// </summary>
        /// <param name="deviceId">Device id.</param>
        DeviceRegistrationPermission GetPermissionToStartDeviceRegistration(string deviceId);

        /// <summary>
        /// Gets the device agent version that is used for given device.
        /// </summary>
        /// <param name="deviceId">Device id.</param>
        RegistrationModeSettings GetDeviceAgentVersion(string deviceId);

        /// <summary>
        /// Gets the device agent version for each device id.
        /// </summary>
        /// <param name="deviceIds">Ids for device, for which device agent version should be found.</param>
        /// <returns>Collection of device agent versions</returns>
        IEnumerable<DeviceAgentVersion> GetDevicesAgentVersions(IEnumerable<string> deviceIds);
    }
}
