namespace KDM.Service.Device.Filters.ExtenstionService.Abstract
{
    /// <summary>A device worker service built on <see cref="WorkerServiceExtension"/>.</summary>
    public interface IWorkerServiceExtension
    {
    }
}
