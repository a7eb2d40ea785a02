/*
 * Contract for getting a mapped local drive for a share and its credentials.
 */
namespace SyreVo.Worker.LocalAgentManagement.Service.NetworkDriveMapping.Abstract
{
    public interface INetworkDriveProvider
    {
        NetworkDrive ClaimDrive(string networkPath, string username, string password);
    }
}
