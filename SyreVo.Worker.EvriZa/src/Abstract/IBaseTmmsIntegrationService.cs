using SyreVo.Utility.Communication.Proxy;
using SyreVo.Utility.DomainModel.Gateway;

namespace SyreVo.Worker.EvriZa.Services.Abstract
{
    /// <summary>
    /// Interface IBaseTmmsIntegrationService
    /// </summary>
    internal interface IBaseTmmsIntegrationService
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        bool Init();
        /// <summary>
        /// Initializes the specified settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="proxy">The proxy.</param>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        bool Init(ClientRequestSettings settings, GWProxy proxy);
    }
}
