using System.Threading.Tasks;

namespace SyreVo.Recovery.AutoUpdate.Updater.Abstract
{
    public interface IAppUpdater
    {
        /// <summary>
        /// Updates the application to its latest version
        /// regardless of the current version that is installed.
        /// </summary>
        Task<bool> UpdateApplication();
    }
}
