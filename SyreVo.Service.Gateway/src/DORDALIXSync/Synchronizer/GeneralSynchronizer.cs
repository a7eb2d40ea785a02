/*
 * Runs the general health sync: it lets the base class do its own work, then pulls the agent
 * configuration and device list from DORDALIX and applies them to the gateway. The overrides tell
 * the base class how to build a recurring job that repeats every GWHealth.Frequency hours, and
 * count two models as the same when their Frequency matches. Inside Sync, a null agent response
 * skips every step. The two log submission syncs and the maintenance-restart cleanup each catch
 * their own exceptions. DeviceDataSynchronizer catches its own as well. Failures in the other
 * steps leave Sync and skip the steps after them.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment.Models;
using SyreVo.Service.Gateway.DORDALIXSync.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using ReportType = SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum.ReportType;

namespace SyreVo.Service.Gateway.DORDALIXSync.Synchronizer
{
    /// <summary>
    /// Synchronizer for general operation.
    /// </summary>
    public class GeneralSynchronizer : DORDALIXSyncBase<GeneralInfoJob, GWHealth>
    {
        #region Public Members

        protected override JobType JobType
        {
            get => JobType.HEALTH;
        }

        protected override AgentProperty AgentProperty
        {
            get => AgentProperty.GeneralHealthInformation;
        }

        private readonly Lazy<ILogger<GeneralSynchronizer>> lazyLogger = IoC.Instance().GetLazy<ILogger<GeneralSynchronizer>>();

        protected readonly Lazy<IPollingIntervalUpdator> _lazy_pollingUpdator = IoC.Instance().GetLazy<IPollingIntervalUpdator>();

        private ILogger<GeneralSynchronizer> _logger
        {
            get => lazyLogger.Value;
        }

        protected IPollingIntervalUpdator _pollingUpdator
        {
            get => _lazy_pollingUpdator.Value;
        }

        public override void Sync()
        {
            base.Sync();
            _logger.LogDebug("GeneralSychronizer: Call to Get Agent API");
            // Result blocks on the remote call. Every step below needs this response.
            var getAgentResponse = _service.GetAgentDataFromDORDALIX().Result;
            if (getAgentResponse != null)
            {
                _logger.LogDebug("GeneralSychronizer: Update Gateway Group name");
                _service.UpdateGatewayGroupName(getAgentResponse.AgentDetails.AgentConfiguration.GroupInformation.GroupName);
                // The current interval is read before it is overwritten, so a change can be
                // detected afterwards.
                var currentDiscoveryInterval = _dataAccess.GetDiscoveryInterval();

                var newDiscoveryInterval = getAgentResponse.AgentDetails.AgentConfiguration.AgentSetting?.discoveryInterval;
                // The stored interval changes only when the remote supplies a value.
                if (newDiscoveryInterval != null)
                    _dataAccess.SetDiscoveryInterval((int)newDiscoveryInterval);

                // Example: a stored 60 and a remote 120 stores 120 and reschedules discoveries.
                // Equal values leave discoveries as they are.
                if (currentDiscoveryInterval != newDiscoveryInterval)
                    _service.ReschedulePeriodicDiscoveries();

                _logger.LogDebug("GeneralSychronizer: Call to AgentLogSubmissionSynchronizer to sync the agent log posting job");                
                try
                {
                    // First throws when no AgentLog entry exists. The catch below keeps that from
                    // stopping the audit log step.
                    var agentLogSettings = getAgentResponse.AgentDetails.AgentConfiguration.LogSubmission.First(x => x.ReportType == ReportType.AgentLog);
                    new AgentLogSubmissionSynchronizer().Sync(agentLogSettings);
                }
                catch(Exception ex) 
                {
                    _logger.LogError("Exception in GeneralSychronizer:AgentLogSubmissionSynchronizer:" + ex?.ToString());
                }

                _logger.LogDebug("GeneralSychronizer: Call to AuditLogSubmissionSynchronizer to sync the audit log posting job");
                try
                {
                    // The same lookup for AuditLog, isolated in the same way, so a missing entry
                    // only skips this synchronizer.
                    var auditLogSettings = getAgentResponse.AgentDetails.AgentConfiguration.LogSubmission.First(x => x.ReportType == ReportType.AuditLog);
                    new AuditLogSubmissionSynchronizer().Sync(auditLogSettings);
                }
                catch (Exception ex)
                {
                    _logger.LogError("Exception in GeneralSychronizer:AuditLogSubmissionSynchronizer:" + ex?.ToString());
                }
               
                

                _logger.LogDebug("GeneralSychronizer: Call to remove GWMaintenanceRestartSynchronizer");
                try
                {
                    // Failures are logged and ignored, so device syncing still runs.
                    new GWMaintenanceRestartSynchronizer().RemoveOldJob();
                }
                catch(Exception ex) 
                {
                    _logger.LogError("Exception in GeneralSychronizer:GWMaintenanceRestartSynchronizer:" + ex?.ToString());
                }
                

                _logger.LogDebug("GeneralSychronizer: Call to GetAgentDevices API");
                // Blocks on the remote call. A null result skips the device, registration and
                // group-name steps.
                List<DeviceListEntry> deviceListEntries = _service.GetAgentDevices().Result;

                if (deviceListEntries != null)
                {
                    // This call catches and logs its own exceptions, so the registration status
                    // sync below still runs after a failed device sync.
                    new DeviceDataSynchronizer().Sync(deviceListEntries);

                    _logger.LogDebug("GeneralSychronizer: Call to SyncDeviceRegistrationStatus to sync excluded devices and registration status");
                    // Passes only the device ids reported by DORDALIX.
                    _service.SyncDeviceRegistrationStatus(deviceListEntries.Select(x => x.DeviceId).ToList());
                }

                // Get devices grouped by GroupName and update the device details in Gateway
                if (deviceListEntries != null && deviceListEntries.Count() > 0)
                {
                    _logger.LogDebug("GeneralSychronizer: Updating devices group names");
                    // Groups device ids by group name, and the gateway is then updated once per
                    // group.
                    var groupedDeviceIds = Group(deviceListEntries);
                    if(groupedDeviceIds!=null && groupedDeviceIds.Count > 0)
                    {
                        foreach (var item in groupedDeviceIds)
                        {
                            _service.UpdateDevicesGroupName(item);
                        }
                    }
                    
                }

                //Remove discovery settings if it is not secure mode
                if (!IoC.Instance().Get<IOptions<AppSettings>>().Value.IsSecureMode)
                {
                    // In non-secure mode only, existing discovery settings are cleared before the
                    // remote's settings are saved.
                    _logger.LogDebug("GeneralSychronizer: Call to remove discovery settings");
                    _service.RemoveDiscoverySettings();

                    _logger.LogDebug("GeneralSychronizer: Saving DORDALIX discovery settings to DORDALIX");
                    _service.SaveDORDALIXDiscoverySettingsToGW(getAgentResponse.AgentDetails.AgentConfiguration.DiscoverySetting.ToArray());
                }

                _logger.LogDebug("GeneralSychronizer: Updating the Smart Polling Intervals");
                // Polling intervals are refreshed after discovery and device changes.
                _pollingUpdator.UpdateSmartPollingIntervals();
                
                _logger.LogDebug("GeneralSychronizer: ReRegistering Agent in update-only mode");
                // Re-registration is the final step of every sync that got an agent response.
                _service.ReRegisterGateway();
            }
        }

        /// <summary>
        /// Create list of DevicesGroupedByGroupName(group name and list of device ids under this group) that collected from an array of device list entry object.
        /// </summary>
        /// <param name="model"></param>
        /// <returns>Object of DevicesGroupedByGroupName</returns>
        private List<DevicesGroupedByGroupName> Group(List<DeviceListEntry> model)
        {
            // Each distinct group name becomes one entry listing the ids of devices in that group.
            // Example: A and B in "G1" and C in "G2" give [{G1, [A, B]}, {G2, [C]}]. Group names
            // are compared by exact string equality.
            var groupNames = model.Select(m => m.DeviceConfiguration.GroupInformation.GroupName).Distinct();
            var groupedList = new List<DevicesGroupedByGroupName>();
            foreach (var groupName in groupNames)
            {
                groupedList.Add(new DevicesGroupedByGroupName()
                {
                    groupName = groupName.ToString(),
                    deviceIds = model.Where(x => x.DeviceConfiguration.GroupInformation.GroupName.Equals(groupName.ToString())).Select(x => x.DeviceId).ToList()
                });
            }
            return groupedList;
        }

        public int GetActiveDiscoveryTaskId()
        {
            // Returns the last active discovery task id, or -1 when the list is null or empty.
            // Example: [3, 7] gives 7.
            var activeTaskIds = IoC.Instance().Get<ITaskDataAccess>().GetActiveDiscoveryTaskIds();
            return activeTaskIds == null || activeTaskIds.Count() <= 0 ? -1 : activeTaskIds.Last();
        }
        #endregion Public Members

        #region PROTECTED

        protected override JobArguments CreateJobArgs(GWHealth model)
        {
            // The health job takes no arguments, so an empty dictionary is passed.
            return new JobArguments { Arguments = new Dictionary<string, string>() };
        }

        protected override JobSchedule CreateJobSchedule(GWHealth model)
        {
            // Frequency is read as hours. Example: 6 gives a recurring job that repeats every 6
            // hours.
            return new OBROVIK.Utility.Scheduler.Environment.Models.JobSchedule { RepetitionInterval = new TimeSpan(model.Frequency, 0, 0), Type = ScheduleType.Recurring };
        }

        protected override bool IsModelSame(GWHealth existed, GWHealth model)
        {
            // Only Frequency is compared, so changes to any other GWHealth field do not make the
            // models differ.
            return existed.Frequency == model.Frequency;
        }

        #endregion PROTECTED
    }
}
