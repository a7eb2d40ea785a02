using SyreVo.Utility.DomainModel.Discovery;
using System.Collections.Generic;

namespace SyreVo.Service.Gateway.Service.Abstract
{
    /// <summary>
    /// This interface helps to integrate with DevicesLogerService
    /// which is a Singleton object configured through callers constructor dependency
    /// </summary>
    public interface IGatewayLogService
    {
        void SaveLogFiles();

        void OfflineDevicesLog();

        void DeviceDiscoveryErrorsLog();

        void DeviceRegistrationErrorsLog();

        void LogDiscoverySettings(IEnumerable<DiscoveryDetails> jobDetails);
    }
}
