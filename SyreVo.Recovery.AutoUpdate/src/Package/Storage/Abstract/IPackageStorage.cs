using OBROVIK.DataAccess.Data;
using System.IO;
using System.Threading.Tasks;

namespace SyreVo.Recovery.AutoUpdate.Package.Storage.Abstract
{
    public interface IPackageStorage
    {
        /// <summary>
        /// Reads a stream and stores it locally
        /// and returns local absolute path.
        /// </summary>
        /// <returns>Local file path on the disk</returns>
        Task<string> StorePackage(Stream packageStream);

        /// <summary>
        /// Removes all previously stored packages
        /// that are not in use anymore (are not imported).
        /// </summary>
        void CleanUpStorage();


    }
}
