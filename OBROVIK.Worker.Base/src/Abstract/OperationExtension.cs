/*
 * Subclasses plug in through ExecuteLogicAsync; the public ExecuteAsync forwards to it unchanged,
 * passing the operation details, the extended operation's result and a progress callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Worker.Base.Models;

namespace OBROVIK.Worker.Base.Abstract
{
    /// <summary>
    /// Extra logic run after an operation of one of the ExtendedOperations; its sub-results join the operation's result.
    /// </summary>
    public abstract class OperationExtension
    {
        public abstract OperationType[] ExtendedOperations { get; }

        /// <summary>
        /// ExecuteLogicAsync is protected, so code outside the hierarchy reaches it only through
        /// this non-virtual method.
        /// </summary>
        public Task<IEnumerable<SubOperationDetailedJSONResult>> ExecuteAsync(OperationDetails operationDetails, OperationExecutionResult extendedOperationResult, Action<OperationProgressDetails> operationProgressUpdateCallback)
        {
            return ExecuteLogicAsync(operationDetails, extendedOperationResult, operationProgressUpdateCallback);
        }

        protected abstract Task<IEnumerable<SubOperationDetailedJSONResult>> ExecuteLogicAsync(OperationDetails operationDetails, OperationExecutionResult extendedOperationResult, Action<OperationProgressDetails> operationProgressUpdateCallback);
    }
}
