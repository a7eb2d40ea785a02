using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using SyreVo.Utility.DomainModel.TmmsIntegration;

namespace SyreVo.Worker.EvriZa.Services.Abstract
{
    public interface ITmmsIntegrationWsdlDeviceService
    {
        /// <summary>
        /// Registers the device.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="registrationSettings">The registration settings.</param>
        /// <returns>Task&lt;OperationStatusInfo&gt;.</returns>
        Task<OperationStatusInfo> RegisterDeviceAsync(string deviceId, RegistrationSettings registrationSettings);
    }
}
