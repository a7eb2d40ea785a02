using Microsoft.Extensions.Logging;

namespace OBROVIK.Worker.Manager.Abstract
{
    /// <summary>
    /// The engine that runs the operation requests handed to the workers of this process.
    /// </summary>
    public interface IWorkerManager
    {
        void StartWorkerEngine(ILogger<IWorkerManager> logger);
    }
}
