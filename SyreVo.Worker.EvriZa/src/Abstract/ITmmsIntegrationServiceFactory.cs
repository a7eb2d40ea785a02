namespace SyreVo.Worker.EvriZa.Services.Abstract
{
    /// <summary>
    /// Interface ITmmsIntegrationServiceFactory
    /// </summary>
    public interface ITmmsIntegrationServiceFactory
    {
        /// <summary>
        /// Creates the tmms integration service.
        /// </summary>
        /// <returns>ITmmsIntegrationService.</returns>
        ITmmsIntegrationService CreateTmmsIntegrationService();
    }
}
