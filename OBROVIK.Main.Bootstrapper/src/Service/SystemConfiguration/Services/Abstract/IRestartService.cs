namespace OBROVIK.Service.SystemConfiguration.Services.Abstract
{
    /// <summary>Restarts the hosts of the running process (SyreVo.Service.Gateway after the setup review, and after a gateway reset).</summary>
    public interface IRestartService
    {
        void RestartHosts();
    }
}
