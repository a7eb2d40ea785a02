using SyreVo.Recovery.AutoUpdate.Application;
using System.IO;
using System.Threading.Tasks;

namespace SyreVo.Recovery.AutoUpdate.Package.Provider.Abstract
{
    public interface IAutoUpdatePackageProvider
    {
        /// <summary>
        /// Checks if new version of specified package is available.
        /// </summary>
        /// <param name="currentVersion">Current package version</param>
        /// <returns>True if a newer version is available</returns>
        Task<bool> IsNewVersionAvailable(VersionInfo currentVersion);

        /// <summary>
        /// Downloads the latest package from remote repository.
        /// </summary>
        /// <returns>Stream with the downloaded package</returns>
        Task<Stream> GetLatestPackage();
    }
}
