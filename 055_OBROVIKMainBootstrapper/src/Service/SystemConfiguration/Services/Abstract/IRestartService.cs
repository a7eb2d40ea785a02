namespace OBROVIK.Service.SystemConfiguration.Services.Abstract
{
    /// <summary>Restarts the hosts of the running process (033 after the setup review, and after a gateway reset).</summary>
    public interface IRestartService
    {
        void RestartHosts();
    }
}
