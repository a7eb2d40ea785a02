using OBROVIK.Utility.DomainModel.AuditLog;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.Service;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.GWSetup;
using System;
using System.Collections.Generic;

namespace SyreVo.DataAccess.Data.Abstract
{
    /// <summary>
    /// Defines interface to gateway data access of information for use in Domain layer.
    /// </summary>
    public interface IGatewayDataAccess
    {
        /// <summary>
        /// Creates the agent.
        /// </summary>
        int CreateAgent(CreateGateway request);

        /// <summary>
        /// Gets the gateway details.
        /// </summary>
        GatewaySettingsInfo GetGatewayInfo();

        /// <summary>
        /// Insert agent properties
        /// </summary>
        bool CreateAgentProperties(string Id, string jsonValue);

        /// <summary>
        /// Insert or Updates Gateway External Proxy
        /// </summary>
        bool CreateGatewayExternalProxy(ConnectionModel connectionModel);

        /// <summary>
        ///  Getting Gateway External Proxy information
        /// </summary>
        ConnectionModel GetGatewayConnectionModel();

        /// <summary>
        /// Creates job in gw to run at startup
        /// </summary>
        bool CreateGWJobs(JobType jobType, string jobId);
        /// <summary>
        /// Delete job from database on startup 
        /// </summary>
        bool DeletGWJob(string jobId);

        /// <summary>
        /// Update gateway's access token
        /// </summary>
        int UpdateAccessToken(string accessToken);

        /// <summary>
        /// Get agent properties
        /// </summary>
        string GetGatewayPropertiesJson(string Id);

        /// <summary>
        /// Delete agent properties
        /// </summary>
        bool DeleteGatewayProperty(string propertyId);

        /// <summary>
        /// checks if any task is processing
        /// </summary>
        bool isAnyTaskProcessing();

        /// <summary>
        /// Delete job from database on by job type
        /// </summary>
        string DeletGWJobByJobType(JobType jobType);

        /// <summary>
        /// Gets all counter consumable job entries
        /// </summary>
        List<DeviceCounterConsumableJob> GetCounterConsumableJobs();

        /// <summary>
        /// Creates device counter consumable job
        /// </summary>
        bool CreateDeviceCounterConsumableJob(DeviceCounterConsumableJob consCounterJob);
        /// <summary>
        /// Get audit logs
        /// </summary>
        List<GWAuditLogs> GetAuditLogs(DateTime timeSpan);

        /// <summary>
        /// Deletes device registration job on job completion
        /// </summary>
        void DeleteDeviceSyncJob(string jobId);

        /// <summary>
        /// Returns th List of devices id which are not registered in GWClient but are registered in GWFull
        /// </summary>
        List<string> GetRegisteredToNotRegisteredDevice(List<string> registeredDevices);

        /// <summary>
        /// Update the device registration status
        /// </summary>
        void UpdateDeviceRegistrationStatus(List<string> registeredDevices, DeviceRegistrationStatus registrationStatus);

        /// <summary>
        /// Update the gateway connection percentage
        /// </summary>
        bool UpdateGWConnection(ConnectionModel connection);

        /// <summary>
        /// Update Gateway properties for Partial Reload Device List
        /// </summary>
        bool UpdateGatewayProperties(string propertyId, string propertyValue);

        /// <summary>
        /// Checks if db connectivity is available
        /// </summary>
        bool IsDBConnected();

        /// <summary>
        /// Get All tasks that are completed in the given time span
        /// </summary>
        List<int> GetCompletedTasksForAgentLog(DateTime timeSpan);

        /// <summary>
        /// For task download
        /// </summary>
        TaskListResult GetTaskByTaskId(int taskId);

        /// <summary>
        /// For task download
        /// </summary>
        List<DeviceInfoTaskResultDownload> GetDeviceInfoForTaskDownload(int taskId);

        /// <summary>
        /// Updates Audit log Settings
        /// </summary>
        bool UpdateAuditLogSettings(AuditLogSettings settings);

        /// <summary>
        /// Gets details of device registration task whose operation results are not marked as downloaded
        /// </summary>
        List<DeviceRegistrationTasks> GetDeviceRegistrationTasks();

        DateTime GetGatewayRegistrationTime();

        /// <summary>
        /// Gets Failed Post Operations
        /// </summary>
        List<FailedPostOperationTasks> GetFailedPostAlertsTasks();

        /// <summary>
        /// Deletes Film Tasks once downloaded
        /// </summary>
        bool DeleteTask(int taskId);

        /// <summary>
        /// Get devices count
        /// </summary>
        int GetDevicesCount();

        bool IsAnyTasksSkipped(OperationType operationType);
        /// <summary>
        /// Gets the last skipped counter consumable operation
        /// </summary>
        FailedPostOperationTasks GetLastCounterConsumableTask(OperationType operationType);

        /// <summary>
        /// Gets Registered Devices
        /// </summary>
        List<string> GetRegisteredDevices();

        /// <summary>
        /// Updates the device counter consumable job
        /// </summary>
        bool UpdateDeviceCounterConsumableJob(string jobId, List<string> deviceIds);

        bool SaveDbToCSV();
        /// <summary>
        /// Checks if health check job exists
        /// </summary>
        bool isHealthCheckJobExists();

        /// <summary>
        /// Updates Gateway restart time
        /// </summary>
        void UpdateGatewayRestartTime();

        /// <summary>
        /// Checks if any operation get successful
        /// </summary>
        bool isAnyOperationSuccessfull(int taskId);

        /// <summary>
        /// Updates Groupanme from Gw setting table
        /// </summary>
        /// <param name="groupName"></param>
        void UpdateGroupName(string groupName);

        /// <summary>
        /// Get required values for task download to json
        /// </summary>
        List<DeviceInfoTaskResultDownload> GetDiscoverTaskInfoForDownload(int taskId);

        /// <summary>
        /// Updates devices group name from discovery task
        /// </summary>
        void UpdateDevicesGroupName(DevicesGroupedByGroupName groupInfo);

        /// <summary>
        /// Get successful registered devices from task
        /// </summary>
        Dictionary<string, RegistrationType> GetSuccessfulRegisteredDevices(int taskId);

        void ResetPassword();

        /// <summary>
        /// Gets the custom external gateway ports.
        /// </summary>
        /// <returns>Custom Gateway user and CDS ports.</returns>
        GatewayPorts GetGatewayPorts();

        /// <summary>
        /// Sets the custom external gateway ports.
        /// </summary>
        /// <returns>True if settings were adjusted; otherwise false.</returns>
        bool SetGatewayPorts(GatewayPorts ports);

        /// <summary>
        /// Gets the auto update settings.
        /// </summary>
        /// <returns>Auto update settings.</returns>
        AutoUpgradeSetting GetAutoupdateSettings();

        /// <summary>
        /// Gets the discovery interval in hours.
        /// </summary>
        /// <returns>Discovery interval in hours.</returns>
        int GetDiscoveryInterval();

        /// <summary>
        /// Sets the discovery interval in hours.
        /// </summary>
        void SetDiscoveryInterval(int interval);
    }
}
