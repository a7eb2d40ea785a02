/*
 * Extends the device-list refresh. After a successful refresh, it polls the device's counters and
 * then its consumables through the polling service, reporting each poll as a sub-operation result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OBROVIK.Service.Polling.Services;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.Abstract;
using OBROVIK.Worker.Base.Models;

namespace OBROVIK.Service.Polling.OperationExtensions
{
    /// <summary>A refresh of a device that answered polls its counters and consumables too.</summary>
    public class RefreshPollingExtension : OperationExtension
    {
        public override OperationType[] ExtendedOperations => new[] { OperationType.RefreshDeviceListData };

        protected override async Task<IEnumerable<SubOperationDetailedJSONResult>> ExecuteLogicAsync(OperationDetails operationDetails, OperationExecutionResult extendedOperationResult, Action<OperationProgressDetails> operationProgressUpdateCallback)
        {
            var result = new List<SubOperationDetailedJSONResult>();
            // A refresh that did not succeed yields an empty list, and no polls are attempted.
            if (extendedOperationResult.Status != OperationExecutionStatus.ExecutedSuccessfuly)
            {
                return result;
            }
            // The two polls run in sequence, and a failed one does not stop the other. If counters
            // fail and consumables succeed, the result has PollCounters as Failed with
            // DeviceUnreachable and PollConsumables as Completed with OperationSuccessful.
            foreach (var operationType in new[] { OperationType.PollCounters, OperationType.PollConsumables })
            {
                bool polled = await IoC.Instance().Get<PollingService>().PollAsync(operationDetails.Target, operationType);
                result.Add(new SubOperationDetailedJSONResult
                {
                    Name = operationType.ToString(),
                    Result = polled ? OperationStatus.OperationStatusCompleted : OperationStatus.OperationStatusFailed,
                    Reason = polled ? OperationStatusInfo.OperationSuccessful : OperationStatusInfo.DeviceUnreachable
                });
            }
            return result;
        }
    }
}
