using SyreVo.Utility.Communication.Proxy;
using SyreVo.Utility.DomainModel.Auth;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Discovery;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.GatewayInfoAnonymization;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.ReservedTasks;
using OBROVIK.Utility.DomainModel.AuditLog;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.Service.Abstract
{
    /// <summary>
    /// Having common methods using with SyreVo GUI.
    /// </summary>
    public interface IGatewayService
    {
        /// <summary>
        /// Create data for setting audit log settings
        /// </summary>
        /// <param name="auditLogSettings"></param>
        void SetupAuditLogSettings(AuditLogSettings auditLogSettings);

        void InitAlertDetectedEvent();

        /// <summary>
        /// Post new setup for GW.
        /// </summary>
        /// <param name="request">New gateway request info</param>
        /// <param name="connection">Current model with pagination.</param>
        /// <returns>Return created installation id.</returns>
        Task<Int32> CreateGateway(Utility.DomainModel.Gateway.CreateGatewayRequest request, ConnectionModel connection);

        /// <summary>
        /// Gets Gateway Information.
        /// </summary>
        /// <returns>Return GW info</returns>
        GatewaySettingsInfo GetGatewayInfo();

        /// <summary>
        /// Creating Agent Properties 
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="jsonValue"></param>
        bool CreateAgentProperties(string Id, string jsonValue);

        void UpdateGatewayGroupName(string groupName);

        /// <summary>
        /// Post new external proxy to GW.
        /// </summary>
        /// <param name="connectionModel">Connection model pagination.</param>
        /// <returns>If exception has been thrown false will be returned.</returns>
        bool CreateGatewayExternalProxy(ConnectionModel connectionModel);

        /// <summary>
        /// Getting current GW conection model info.
        /// </summary>
        /// <returns>Current connection model.</returns>
        ConnectionModel GetGatewayConnectionModel();


        /// <summary>
        /// This method will update the logs of GW getting from DORDALIX.
        /// </summary>
        void UpdateAgentLogs();


        /// <summary>
        /// Create GW Jobs.
        /// </summary>
        /// <param name="jobType">JobSchedulerRequest</param>
        /// <param name="jobId"></param>
        /// <returns>successfully created or not</returns>
        bool CreateGWJobs(JobType jobType, string jobId);

        /// <summary>
        /// This method will delete the job through given Job Id.
        /// </summary>
        /// <param name="jobId">JobSchedulerRequest</param>
        /// <returns>successfully deleted or not</returns>
        bool DeletGWJob(string jobId);

        /// <summary>
        /// This method will post Agent Config.
        /// </summary>
        ///  /// <param name="config">AgentConfig</param>
        /// <returns>Success of the api call as a task.</returns>
        Task<bool> PostAgentConfig(AgentConfiguration config);

        /// <summary>
        /// This method will post Data Of Reserved Task Config.
        /// </summary>
        /// <param name="parameters">ReservedTaskConfiguration</param>
        /// <returns></returns>
        Task<bool> PostReservedTaskConfig(ReservedTaskConfiguration parameters);


        /// <summary>
        /// Synchronises local GW DB to match remote records.
        /// Updates only those devices listed.
        /// </summary>
        /// <param name="registeredDevices">Serial number of entries present in remote gateway, which are not registered</param>
        void SyncDeviceRegistrationStatus(List<string> registeredDevices);
        void SyncDeviceRegistrationStatus(List<string> registeredDevices, out List<string> deletedDevices);
        void SyncDeviceGroupName(List<DeviceListEntry> devices);

        /// <summary>
        /// This method will post data for Gateway Info Anonymization.
        /// </summary>
        /// <param name="parameters">GatewayInfoAnonymizationConfiguration</param>
        /// <returns></returns>
        Task<bool> PostGatewayInfoAnonymizationConfig(GatewayInfoAnonymizationConfiguration parameters);

        /// <summary>
        /// This method will return the auto update settings stored in GW DB.
        /// </summary>
        AutoUpgradeSetting GetAutoUpdateSettings();

        /// <summary>
        /// Getting Current Agent data - 
        /// In Configuration Object there are having all requered information for connection,
        /// In GatewaySystemInformation - There are having GW OS information - It's only have windows OS support.
        /// And there are Network information that is having GW current NetworkInterfaceInformation.
        /// </summary>
        /// <param name="proxy"> Proxy to support http requests </param>
        /// <returns>Success state as a variable while retriving Agent from API call</returns>
        Task<Utility.DomainModel.Gateway.TMMSHttpInterface.GetAgentResponse> GetAgentDataFromDORDALIX(GWProxy proxy = null);

        /// <summary>
        /// Getting Gateway System Information
        /// </summary>
        /// <returns>gateway System Information.</returns>
        Task<GatewaySystemInformation> GetGatewaySystemInformation();

        /// <summary>
        /// Getting connection status for Gateway is made from scratch as it is needed often for status checks
        /// </summary>
        /// <returns></returns>
        Task<GatewayConnectionStatus> GetCurrentGatewayConnectionSatus();

        /// <summary>
        /// Getting alll registered devieces from DORDALIX.
        /// </summary>
        /// <returns>Retrun all devices that are registered to DORDALIX</returns>
        Task<List<DeviceListEntry>> GetAgentDevices();

        /// <summary>
        /// Get Discovery Settings from DORDALIX.
        /// </summary>
        /// <returns>List Of DiscoverySetting</returns>
        Task<List<DiscoveryDetails>> GetDORDALIXDiscoverySettings();

        /// <summary>
        /// Loads Discovery Settings from DORDALIX to GW Local DB.
        /// </summary>
        /// <returns>True if operation was successful</returns>
        Task<bool> LoadDORDALIXDiscoverySettingsToGW();

        /// <summary>
        /// Save Discovery Settings from DORDALIX to GW Local DB.
        /// </summary>
        /// <returns>None</returns>
        void SaveDORDALIXDiscoverySettingsToGW(DiscoverySetting[] dordalixDiscoverySettings);

        /// <summary>
        /// Save GW DiscoverySettings to DORDALIX.
        /// </summary>
        /// <param name="discoveryDetails"></param>
        /// <returns>True if operation was successful</returns>
        bool SaveGWDiscoverySettingsToDORDALIX(List<DiscoveryDetails> discoveryDetails);

        /// <summary>
        /// Reschedules Periodic Discoveries in Jobs Table
        /// </summary>
        /// <returns>Task</returns>
        Task ReschedulePeriodicDiscoveries();

        /// <summary>
        /// Update groupName of GW agent if device is added to a group and delete devices in groups which are removed from the GW DB
        /// </summary>
        /// <param name="groupInfo">Devices grouped by group name</param>
        void UpdateDevicesGroupName(DevicesGroupedByGroupName groupInfo);

        /// <summary>
        /// Remove Discovery settings from GW Database
        /// </summary>
        void RemoveDiscoverySettings();

        /// <summary>
        /// Start the transfer of logging to DORDALIX.
        /// </summary>
        /// <returns>Return a task - ID of transfer logging to DORDALIX operation</returns>
        Task<int?> StartPostingGWlogs(LogType logType, string createdByUserLogin = "admin");

        /// <summary>
        /// Return a Memory stream - zip package of Agent logs - zip containerse a set of log files
        /// </summary>
        /// <param name="culture">The message culture information</param>
        MemoryStream ConstructAgentLogsZipPackage(CultureInfo culture);

        /// <summary>
        /// Return a Memory stream - zip package of Audit logs - zip containerse a set of log files
        /// </summary>
        /// <param name="culture">The message culture information</param>
        MemoryStream ConstructAuditLogsZipPackage(CultureInfo culture);

        /// <summary>
        /// Update GW db connection settings with a given settings.
        /// </summary>
        /// <param name="connectionModel">Given connection model.</param>
        ProxyConnectionSetup UpdateGatewayConnection(ConnectionModel connectionModel);

         Task<GetPackageResponse> GetPackageFromDORDALIX(string packageType = "netgateway_agent");

        Task<Stream> DownloadFileWithAuth(string url);

        bool IsDBConnected();

        GWProxy GetProxy();
        GWProxy GetSinglePointProxy();

        ClientRequestSettings GetClientRequestSettings();

        int CreateDiscoveryTask(IEnumerable<DiscoveryDetails> request);

        void InitDeviceReadyEvent();
        /// <summary>
        /// DeviceRegistrationTask 
        /// </summary>
        Tuple<int, List<DeviceRegistrationTasks>> GetDeviceRegistrationTasks(GetDeviceRegistrationTasksRequest request, CultureInfo culture);
        PasswordPolicySettings GetPasswordPolicySettings();

        /// <summary>
        /// This method get failed alert tasks and sorts by task execution date time
        /// </summary>
        /// <returns></returns>
        List<FailedPostOperationTasks> GetFailedPostAlertsTasks();

        /// <summary>
        /// This method increases retry count of task and try to repost alerts. If success returns number of sent alerts. In other case er the error code.
        /// </summary>
        /// <param name="task">MediateR Task to retry</param>
        /// <returns></returns>
        int RetryFailedPostAlertTask(FailedPostOperationTasks task);

        /// <summary>
        /// Re-posts the counter alerts in case if Job Scheduler was not able to post after last boot up.
        /// </summary>
        /// <returns></returns>
        Task RepostConuterConsumablesIfNeeded();

        bool CreateDatabaseDump();

        bool isHealthCheckJobExists();
        void UpdateGatewayRestartTime();

        /// <summary>
        /// Will return true if any of the sub tasks a job succeded. Will be set to error if all the sub tasks failed.
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        bool isAnyOperationSuccessfull(int taskId);

        string GatewayNVersion();

        /// <summary>
        /// Will restart gateway
        /// </summary>
        /// <param name="uninstallSyreVo">if need to uninstall</param>
        void RestartGatewayOnError(bool uninstallSyreVo = false, Reasons? reason = null);

        /// <summary>
        /// Will save gateway Properties
        /// </summary>
        /// <param name="propertyId">JobSchedulerRequest</param>
        /// <param name="jsonValue"></param>
        /// <returns>successfully saved or not</returns>
        bool UpdateGWProperties(string propertyId, string jsonValue);

        Task<bool> ReRegisterGateway();

        Task<GatewayConnectionStatus> GetCurrentGatewayConnectionSatusVIAAuth();

        Dictionary<string, RegistrationType> GetSuccessfulRegisteredDevices(int taskId);

        ResetPasswordResponse ResetPassword(ResetPasswordRequest resetPasswordRequest);

        GatewayPorts GetPorts();

        bool SetPorts(GatewayPorts ports);

        /// <summary>
        /// Starts Stone Process from GW VM.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="stopOnFailedStart">if set to <c>true</c> [stop on failed start].</param>
        /// <returns></returns>
        bool StartStone(ConnectionModel connection, bool stopOnFailedStart = true);

        /// <summary>
        /// Restarts the stone.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        bool RestartStone(ConnectionModel connection);

        void StopStone();

        Task DeviceListSync();

        void UpdateDeviceRegistrationStatus(List<string> registeredDevices, DeviceRegistrationStatus registrationStatus);

        List<string> BackDoorEntryForAgentDevices(IReadOnlyCollection<DeviceListEntry> devices);

        void UninstallSyreVo();

        /// <summary>
        /// Get Local Agent Installer using stream    
        /// </summary>
        /// <returns> <see cref="MemoryStream" /> If installer does not exist return null</returns>
        MemoryStream GetLocalAgentInstallerStream();

        /// <summary>
        /// Update Local Agent Installer stained in GW.
        /// </summary>
        bool UpdateLocalAgentInstaller();

        /// <summary>
        /// This method will sync deleted LocalAgentInstaller file from GW with the file in DORDALIX.
        /// </summary>
        void ReSyncLocalAgentInstallerIfDeleted();

        /// <summary>
        /// Regessnd lost alerts that were posted after last Device List Sync
        /// </summary>
        /// <param name="deviceIds"></param>
        /// <returns></returns>
        Task PostAlertsAfterDeviceListSync(List<string> deviceIds);

        Task<Stream> DownloadFile(string url);

        Task SendDiscoveryIntervalToDordalix();
    }
}
