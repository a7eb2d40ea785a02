using SyreVo.Recovery.AutoUpdate.Package.Manifest;

namespace SyreVo.Recovery.AutoUpdate.Application.Abstract
{
    public interface IApplicationManager
    {
        /// <summary>
        /// Folder that holds the Replica application
        /// </summary>
        string ReplicaFolder { get; }

        /// <summary>
        /// Manifest location (relative to the recovery agent home folder)
        /// </summary>
        string DefaultManifestLocation { get; }

        /// <summary>
        /// Pending updates manifest location (relative to the recovery agent home folder)
        /// </summary>
        string PendingUpdatesManifestLocation { get; }

        /// <summary>
        /// Absolute path of the current package manifest
        /// </summary>
        string PackageManifestFullPath { get; }

        /// <summary>
        /// Absolute path of the pending package manifest
        /// </summary>
        string PendingManifestFullPath { get; }

        /// <summary>
        /// Application folder inside the update package
        /// </summary>
        string PackageAppFolder { get; }

        PackageManifest GetCurrentPackageManifest();

        PackageManifest GetPendingPackageManifest();

        void SetPendingPackageManifest(PackageManifest packageManifest);

        ApplicationComponent GetHighestUpdatableComponent(PackageManifest currentManifest, PackageManifest newManifest);

        bool AreKnownHiLevelUpdatesPending();

        void SaveNewPackageManifest(PackageManifest newManifest);

        void UpdatePackageManifestTimestamp();

        bool StopReplica();

        bool StartReplica();
    }
}
