/*
 * Declares an asynchronous client contract for authentication, agent and device registration and
 * config updates, uploads of consumables, alerts, counters, logs and discovered devices, package
 * retrieval and reserved tasks. Every call except GetGatewayConfguration carries an
 * AccessTokenRequest. The GWProxy parameter defaults to null except on PostAgentAuditLog,
 * PostAgentLog, PostDiscoveredDevicesInfo, GetReservedTasks and PostReservedTaskStatus, where
 * callers must pass it explicitly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using SyreVo.Utility.DomainModel.AccessToken;
using SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.GWSetup.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using SyreVo.Utility.Communication.Proxy;

namespace SyreVo.Utility.Communication.Abstract
{  
    public interface IKFSGWClient
    {
        /// <summary>
        /// A settable callback with one string argument; when it fires is left to the implementing
        /// class.
        /// </summary>
        Action<string> UpdateAccessTokenCallback { get; set; }
        /// <summary>
        /// raiseGWReset defaults to true and resetPassword to false, so a plain Auth(request) call
        /// uses those settings unless either is passed.
        /// </summary>
        Task<AccessTokenResponse> Auth(AccessTokenRequest request, GWProxy proxy = null, bool raiseGWReset = true, bool resetPassword = false);
            
        /// <summary>
        /// mode is optional and null by default, and the bool result is the only outcome signal
        /// this signature gives the caller.
        /// </summary>
        Task<bool> PostAgent(AgentRegistrationRequest agent, AccessTokenRequest request, string mode = null, GWProxy proxy = null);

        Task<bool> PostAgentConfigUpdate(AgentConfigUpdateRequest agent, AccessTokenRequest request,
            string mode = null, GWProxy proxy = null);
        
        Task<GetAgentResponse> GetAgent(string id, AccessTokenRequest request, GWProxy proxy = null);
        
        Task<GetDeviceResponse> GetDevice(string deviceId,AccessTokenRequest request,GWProxy proxy = null);

        Task<bool> PostDevice(DeviceRegistrationRequest device, AccessTokenRequest request, string mode = null, 
            GWProxy proxy = null);

        /// <summary>
        /// A variant of PostDevice that returns an OperationStatusInfo instead of a bool and takes
        /// a per-device access token plus an Action&lt;string, string&gt; for handing two token
        /// strings back to the caller.
        /// </summary>
        Task<OperationStatusInfo> PostDeviceWithOperationStatusInfo(DeviceRegistrationRequest device, AccessTokenRequest request,
            string mode = null, 
            GWProxy proxy = null, string deviceIndividualAccessToken = null, Action<string, string> updateIndividualTokens = null);

        
        Task<PostDeviceResponse> PostDeviceConfigUpdate(DeviceConfigUpdateRequest device, AccessTokenRequest request, GWProxy proxy = null);

        Task<bool> PostConsumables(PostConsumablesRequest consumables, string deviceId,AccessTokenRequest request,                   
            GWProxy proxy = null);
        
        Task<bool> PostAlerts(PostAlertRequest alerts, string deviceId,AccessTokenRequest request,
            GWProxy proxy = null);
        
        Task<bool> PostCounters(PostCountersRequest counters, string deviceId,AccessTokenRequest request, 
            GWProxy proxy = null);
        
        Task<List<DeviceListEntry>> GetAgentDevices(string agentId,AccessTokenRequest request, string state = null, GWProxy proxy = null);
        
        Task<bool> PostAgentAuditLog(string agentId, MemoryStream file, AccessTokenRequest request, GWProxy proxy);
        
        Task<bool> PostAgentLog(string agentId, MemoryStream file,
            AccessTokenRequest request, GWProxy proxy);

        /// <summary>
        /// Takes a GatewayConfigurationRequest rather than an AccessTokenRequest, with the agent id
        /// passed as a separate argument.
        /// </summary>
        Task<GatewayConfigurationResponse> GetGatewayConfguration(GatewayConfigurationRequest request, 
            string agentId,
            GWProxy proxy = null);

        /// <summary>
        /// packageType is netgateway_agent when omitted.
        /// </summary>
        Task<GetPackageResponse> GetPackageInfo(AccessTokenRequest request, GWProxy proxy = null,
            string packageType = "netgateway_agent");


        Task<Stream> GetPackageStream(string url, AccessTokenRequest request, GWProxy proxy = null);
        
        Task<bool> PostDiscoveredDevicesInfo(string agentId, DiscoveredDevicesRequest discoveredDevicesRequest, AccessTokenRequest request, GWProxy proxy);
        
        Task<ReservedTaskResponse> GetReservedTasks(string agentId, AccessTokenRequest request, GWProxy proxy);
        /// <summary>
        /// Takes the progress entries as a list, together with the reserved task id and the agent
        /// id.
        /// </summary>
        Task<bool> PostReservedTaskStatus(string reservedTaskId, List<ReservedTaskProgress> progress, string agentId, AccessTokenRequest request, GWProxy proxy);
    }
}
