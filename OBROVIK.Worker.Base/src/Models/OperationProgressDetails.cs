using System.Threading.Tasks;

namespace OBROVIK.Worker.Base.Models
{
    public class OperationProgressDetails
    {
        public OperationProgressState Progress { get; set; }
    }

    /// <summary>Reports the progress of the operation being executed to the task manager.</summary>
    public delegate Task OperationProgressUpdateAsyncCallback(OperationProgressDetails progressDetails);
}
