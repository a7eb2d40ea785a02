/*
 * Builds TmmsIntegrationService instances and runs Init on each before returning it, so callers
 * get sub-services already holding settings and proxy.
 */
using SyreVo.Worker.EvriZa.Services.Abstract;

namespace SyreVo.Worker.EvriZa.Services
{
    public class TmmsIntegrationServiceFactory : ITmmsIntegrationServiceFactory
    {
        #region ITmmsIntegrationServiceFactory implementation

        public ITmmsIntegrationService CreateTmmsIntegrationService()
        {
            TmmsIntegrationService result = new TmmsIntegrationService();
            result.Init();

            return result;
        }

        #endregion // ITmmsIntegrationServiceFactory implementation
    }
}
