/*
 * Turns a discovery request into an immediate, persistent ad hoc task on the task manager. It
 * first encrypts the three passwords of every DiscoveryDetails in place. It then picks a task name
 * template by whether any entry auto-registers, and wraps the whole request, serialized to JSON,
 * as the single Discovery operation over the given targets. It returns the integer the task
 * manager client gives back for the scheduled task. Because encryption changes the caller's
 * objects, a request passed here a second time would have its passwords encrypted again.
 */
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.Discovery;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Service;

namespace SyreVo.Manager.Discovery.Services
{
    internal class DiscoveryTaskScheduler : IDiscoveryTaskScheduler
    {
        /// <summary>
        /// The logger and the task manager client are fetched from the container through Lazy, so
        /// each is resolved on first use and not when the object is built.
        /// </summary>
        private readonly Lazy<ILogger<DiscoveryTaskScheduler>> _lazyLog = IoC.Instance().GetLazy<ILogger<DiscoveryTaskScheduler>>();
        private IEncryption _encryptor = EncryptWithRijndaelAlgorithm.Instance;

        private ILogger<DiscoveryTaskScheduler> _logger => _lazyLog.Value;
        private readonly Lazy<ITaskManagerClient> _lazyTaskClient = IoC.Instance().GetLazy<ITaskManagerClient>();
        private ITaskManagerClient _taskManagerClient => _lazyTaskClient.Value;

        public async Task<int> ScheduleImmediateDiscoveryTask(
             DiscoveryTaskRequest discoveryTask,
             List<OperationTarget> discoveryTargets, string createdBy = null)
        {
            // Encrypting all passwords in all Discovery Details
            foreach (var discDetails in discoveryTask.DiscoveryDetailsToTargets.Select(discover => discover.Key))
            {
                // This must run before serialization below, so that the operation parameters carry
                // encrypted passwords rather than plain ones.
                EncryptPasswords(discDetails.DeviceConnectionParams);
            }

            string taskName;
            // One auto-registering entry is enough to give the whole task the register-style name.
            if (discoveryTask.DiscoveryDetailsToTargets.Any(pair => pair.Key.AutoRegistration))
            {
                taskName = await _taskManagerClient.GenerateTaskName("DiscoverRegisterDevice {0}");
            }
            else
            {
                taskName = await _taskManagerClient.GenerateTaskName("DiscoverDevice {0}");
            }

            // Targets come from the caller unchanged, while the per-details targets stay inside
            // the serialized request.
            var scheduleTaskRequest = new ScheduleTaskRequest
            {
                TaskName = taskName,

                Schedule = TaskTrigger.Immadiately,

                Persistent = true,
                TaskType = TaskType.Adhoc,

                Targets = discoveryTargets,

                Operations = new List<Operation> {
                  new Operation{
                    // The entire DiscoveryTaskRequest, including its now-encrypted passwords,
                    // travels as this operation's JSON parameters.
                    Type = OperationType.Discovery,
                    Parameters = JsonHelpers.Serialize<DiscoveryTaskRequest>(discoveryTask)
                }
                },
                CreatedBy = createdBy
            };

            _logger.LogDebug($"ScheduleImmediateDiscoveryTask(): Discovery task contains {scheduleTaskRequest.Targets.Count} targets");

            // Returns whatever integer ScheduleTask yields for the new task.
            return await _taskManagerClient.ScheduleTask(scheduleTaskRequest);
        }

        private void EncryptPasswords(OBROVIK.Utility.DomainModel.Device.DeviceConnectionParams connectionParams)
        {
            // All three fields are overwritten with the encryptor's output, whatever their current
            // values are.
            connectionParams.LoginPassword = _encryptor.Encrypt(connectionParams.LoginPassword);
            connectionParams.SnmpV3Password = _encryptor.Encrypt(connectionParams.SnmpV3Password);
            connectionParams.CommandCenterPassword = _encryptor.Encrypt(connectionParams.CommandCenterPassword);
        }
    }
}
