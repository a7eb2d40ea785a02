/*
 * Carries a worker's answer for one operation. TaskManagerService reads Status for success,
 * IgnoreRetrySettings to stop retrying, ContinueTargetExecutionChain to go on after a failure, and
 * stores StatusInfo and OperationOutputResult.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.Worker.Base.Models
{
    public class OperationExecutionResult
    {
        public OperationExecutionStatus Status { get; set; }

        public OperationStatusInfo StatusInfo { get; set; }

        public bool IgnoreRetrySettings { get; set; }

        public bool ContinueTargetExecutionChain { get; set; }

        public Dictionary<string, string> AdditionalParams { get; set; }

        /// <summary>Result detail stored with the operation (serialized as the operation's result JSON).</summary>
        public OBROVIK.Utility.DomainModel.TaskManager.OperationDetailedJSONResult OperationOutputResult { get; set; }
    }
}
