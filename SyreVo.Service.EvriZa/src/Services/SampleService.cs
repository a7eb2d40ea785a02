/*
 * Builds a task-manager request for one operation over many devices and submits it through the
 * injected client. ScheduleTask makes the request non-persistent with empty operation parameters
 * and hands it to the client. It returns the client's int unchanged. Util does the construction,
 * adding one device target per id.
 */
using SyreVo.Service.EvriZa.Abstract;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVo.Service.EvriZa.Services
{
    public sealed class TmmsIntegrationApiService : ITmmsIntegrationApiService
    {
        readonly ILogger<TmmsIntegrationApiService> _logger;
        readonly ITaskManagerClient _taskClient;

        public TmmsIntegrationApiService(ITaskManagerClient taskClient, ILogger<TmmsIntegrationApiService> logger)
        {
            _taskClient = taskClient;
            _logger = logger;
        }

        public async Task<int> ScheduleTask(IEnumerable<string> deviceIds, OperationType operationType, string createdBy)
        {
            var request = Util.CreateScheduleTaskRequest(TaskType.SyreVo_EvriZa, operationType, deviceIds, false, string.Empty, createdBy);
            // No validation or retry happens here, so failures from the client reach the caller as
            // they are.
            return await _taskClient.ScheduleTask(request);
        }
    }

    class Util
    {
        internal static ScheduleTaskRequest CreateScheduleTaskRequest(TaskType taskType, OperationType operationType, IEnumerable<string> deviceIds, bool isPersistent, string parameters, string createdBy)
        {
            var op = new Operation
            {
                Type = operationType,
                Parameters = parameters
            };

            // The task is named after the operation type, runs at once via ExecuteNow with zero
            // retries, and holds exactly one operation; for example, PostDeviceCounters yields the
            // TaskName "PostDeviceCounters".
            var request = new ScheduleTaskRequest
            {
                TaskName = operationType.ToString(),
                CreatedBy = createdBy,
                Persistent = isPersistent,
                TaskType = TaskType.SyreVo_EvriZa,
                Schedule = TaskTrigger.ExecuteNow,
                Retries = 0,
                Operations = new List<Operation>() { op }
            };

            request.Targets = new List<OperationTarget>();
            // Ids are copied in order with no de-duplication or null check, so two equal ids give
            // two targets and an empty sequence gives an empty Targets list.
            foreach (var deviceId in deviceIds)
            {
                request.Targets.Add(new OperationTarget()
                {
                    TargetType = TargetType.Device,
                    Target = deviceId

                });
            }
            return request;
        }
    }
}
