using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;

namespace SyreVo.Worker.EvriZa.Services.Abstract
{
    /// <summary>
    /// Interface ITmmsIntegrationAlertsService
    /// </summary>
    internal interface ITmmsIntegrationAlertsService : IBaseTmmsIntegrationService
    {

        /// <summary>
        /// Posts the alerts.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        /// <param name="notificationSetting">The notification setting.</param>
        /// <returns>Task&lt;OperationStatusInfo&gt;.</returns>
        Task<OperationStatusInfo> Post(string deviceId, NotificationSetting notificationSetting);

    }
}
