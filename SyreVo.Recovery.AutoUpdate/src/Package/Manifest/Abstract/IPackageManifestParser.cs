using System.IO;

namespace SyreVo.Recovery.AutoUpdate.Package.Manifest.Abstract
{

    public interface IPackageManifestParser
    {
        /// <summary>
        /// Manifest location (relative to the recovery agent home folder)
        /// </summary>
        string DefaultManifestLocation { get; }

        /// <summary>
        /// Temporary PackageManifest.json location inside the update package
        /// </summary>
        string PendingUpdatesManifestLocation { get; }

        /// <summary>
        /// Parses package manifest file into PackageManifest structure.
        /// </summary>
        /// <param name="filePath">Input file path</param>
        /// <returns>Returns PackageManifest structure</returns>
        PackageManifest Parse(string filePath);

        /// <summary>
        /// Parses package manifest stream into PackageManifest structure.
        /// </summary>
        /// <param name="stream">Input stream</param>
        /// <returns>Returns PackageManifest structure</returns>
        PackageManifest Parse(Stream stream);

        /// <summary>
        /// Saves PackageManifest structure to given file.
        /// </summary>
        /// <param name="filePath">Output file path</param>
        /// <param name="manifest">PackageManifest structure</param>
        void Save(string filePath, PackageManifest manifest);

        /// <summary>
        /// Saves PackageManifest structure to given stream.
        /// </summary>
        /// <param name="stream">Output stream</param>
        /// <param name="manifest">PackageManifest structure</param>
        void Save(Stream stream, PackageManifest manifest);
    }
}
