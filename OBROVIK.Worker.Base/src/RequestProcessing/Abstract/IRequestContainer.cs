using System.Threading.Tasks;
using OBROVIK.Worker.Base.Models;

namespace OBROVIK.Worker.Base.RequestProcessing.Abstract
{
    /// <summary>
    /// Queue of operation requests the task manager hands to the workers of this process.
    /// </summary>
    public interface IRequestContainer
    {
        Task<OperationExecutionResult> Execute(OperationDetails operationDetails, System.Func<OperationDetails, OperationProgressUpdateAsyncCallback, Task<OperationExecutionResult>> execute, OperationProgressUpdateAsyncCallback progress);
    }
}
