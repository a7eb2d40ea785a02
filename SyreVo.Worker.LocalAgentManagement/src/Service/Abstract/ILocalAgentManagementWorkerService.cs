/*
 * Contract for the agent service the controller calls; each method reports progress through a
 * callback that takes an int step count, and returns a status plus the target's IP and hostname.
 */
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using System;
using System.Net;
using System.Threading.Tasks;

namespace SyreVo.Worker.LocalAgentManagement.Service.Abstract
{
    public interface ILocalAgentManagementWorkerService
    {
        Task<(OperationStatusInfo statusInfo, IPAddress ip, string hostname)> ProcessAddressAsync(string address, Func<int, Task> intermediateProgressReport);

        Task<(OperationStatusInfo statusInfo, IPAddress ip, string hostname)> InstallOrUpgrade(int id, Action<int> intermediateProgressReport);

        OperationStatusInfo Uninstall(int id, Action<int> intermediateProgressReport, out IPAddress ip, out string hostname);
    }
}
