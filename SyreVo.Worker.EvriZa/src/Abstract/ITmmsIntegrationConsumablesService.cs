using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;

namespace SyreVo.Worker.EvriZa.Services.Abstract
{
    /// <summary>
    /// Interface ITmmsIntegrationConsumablesService
    /// </summary>
    internal interface ITmmsIntegrationConsumablesService : IBaseTmmsIntegrationService
    {

        /// <summary>
        /// Posts the specified device identifier.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns>Task&lt;OperationStatusInfo&gt;.</returns>
        Task<OperationStatusInfo> Post(string deviceId);

    }
}
