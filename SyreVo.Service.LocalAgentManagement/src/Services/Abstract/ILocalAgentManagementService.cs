/*
 * Start methods hand back an integer task id, and the matching status method and CancelTask take
 * that id, so polling only makes sense after a start call. GetCredentials takes no argument, so
 * the interface exposes a single credentials set, written through SetCredentialsDetails.
 */
using System.Threading.Tasks;
using SyreVo.Utility.DomainModel.LocalAgentManagement;
using SyreVo.Utility.DomainModel.LocalAgentManagement.Authentication;
using SyreVo.Utility.DomainModel.LocalAgentManagement.Discovery;
using SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList;
using SyreVo.Utility.DomainModel.LocalAgentManagement.Installation;

namespace SyreVo.Service.LocalAgentManagement.Services.Abstract
{
    /// <summary>
    /// Local device agent management: hosts, their discovery, the credentials to reach them and the install/uninstall tasks.
    /// </summary>
    public interface ILocalAgentManagementService
    {
        HostList GetHosts(GetHostListDetails details);

        Task<int> StartDiscovery(DiscoveryDetails details, string createdBy);

        Task<DiscoveryStatus> GetDiscoveryStatus(int taskId);

        void SetCredentialsDetails(HostCredentials credentials);

        HostCredentials GetCredentials();

        /// <summary>
        /// The result is int?, so a caller must handle getting no task id back before it polls or
        /// cancels.
        /// </summary>
        Task<int?> StartInstallation(InstallationModificationDetails details, string createdBy);

        Task<InstallationStatus> GetInstallationStatus(int taskId);

        Task<int?> StartUninstallation(InstallationModificationDetails details, string createdBy);

        Task<UninstallationStatus> GetUninstallationStatus(int taskId);

        Task CancelTask(int taskId);

        ActiveTaskDetails GetActiveTask();
    }
}
