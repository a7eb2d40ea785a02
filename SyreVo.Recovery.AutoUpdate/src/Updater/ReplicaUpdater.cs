/*
 * Updates the replica component from a downloaded package and records a pending manifest for
 * higher-level components instead of installing them. UpdateApplication compares the installed
 * manifest version with the provider's and downloads and stores the package. It then extracts the
 * package next to the stored file, parses the package's manifest and picks the highest component
 * that changed. For the replica, UpdateReplica stops it, backs it up, replaces its folder from the
 * package, saves the new manifest and restarts it. If any of these steps fails, it restores the
 * backup.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;
using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
using OBROVIK.Utility.AuditLogCore.Model;
using SyreVo.Recovery.AutoUpdate.Application;
using SyreVo.Recovery.AutoUpdate.Application.Abstract;
using SyreVo.Recovery.AutoUpdate.Backup.Abstract;
using SyreVo.Recovery.AutoUpdate.Package.Extractor.Abstract;
using SyreVo.Recovery.AutoUpdate.Package.Manifest;
using SyreVo.Recovery.AutoUpdate.Package.Manifest.Abstract;
using SyreVo.Recovery.AutoUpdate.Package.Provider.Abstract;
using SyreVo.Recovery.AutoUpdate.Package.Storage.Abstract;
using SyreVo.Recovery.AutoUpdate.Updater.Abstract;

namespace SyreVo.Recovery.AutoUpdate.Updater
{
    public class ReplicaUpdater : IAppUpdater
    {
        private readonly IAutoUpdatePackageProvider _pacProvider;
        private readonly IPackageExtractor _pacExtractor;
        private readonly IPackageStorage _pacStorage;
        private readonly IPackageManifestParser _manifestParser;
        private readonly IApplicationManager _appMan;
        private readonly IBackupManager _backupMan;
        private readonly IAuditLogManager _auditLog;
        private readonly ILogger<ReplicaUpdater> _log;

        public ReplicaUpdater(IAutoUpdatePackageProvider pacProvider, IPackageExtractor pacExtractor, 
            IPackageStorage pacStorage, IPackageManifestParser manifestParser, IApplicationManager appMan,
                IBackupManager backupMan, IAuditLogManager auditLog, ILogger<ReplicaUpdater> log)
        {
            if (pacProvider == null)
            {
                throw new ArgumentNullException("pacProvider");
            }
            if (pacExtractor == null)
            {
                throw new ArgumentNullException("pacExtractor");
            }
            if (pacStorage == null)
            {
                throw new ArgumentNullException("pacStorage");
            }
            if (manifestParser == null)
            {
                throw new ArgumentNullException("manifestParser");
            }
            if (appMan == null)
            {
                throw new ArgumentNullException("appMan");
            }
            if (backupMan == null)
            {
                throw new ArgumentNullException("backupMan");
            }
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }
            if (auditLog == null)
            {
                throw new ArgumentNullException("auditLog");
            }
            _pacProvider = pacProvider;
            _pacExtractor = pacExtractor;
            _pacStorage = pacStorage;
            _manifestParser = manifestParser;
            _appMan = appMan;
            _backupMan = backupMan;
            _log = log;
            _auditLog = auditLog;
        }

        /// <summary>
        /// Returns true when an update was applied, when none was needed after the download, or
        /// when one was deferred as a pending manifest. Returns false when higher-level updates are
        /// pending, no newer version exists or the replica update fails. It also returns false for
        /// any exception, which is logged rather than rethrown.
        /// </summary>
        public async Task<bool> UpdateApplication()
        {
            try
            {
                _log.LogDebug("Checking for the application updates...");

                // This check runs first, so nothing is downloaded or changed while higher-level
                // updates are reported pending.
                if (_appMan.AreKnownHiLevelUpdatesPending())
                {
                    _log.LogWarning("Updates to other hi-level components are pending... Terminating.");
                    return false;
                }

                PackageManifest curManifest = _appMan.GetCurrentPackageManifest();
                VersionInfo curVersion = VersionInfo.Parse(curManifest.ManifestVersion);

                _log.LogDebug("Current manifest: [{0}]", curManifest);

                bool hasNewAvailableVersion = await _pacProvider.IsNewVersionAvailable(curVersion);
                if (hasNewAvailableVersion == false)
                {
                    _log.LogDebug("A new package is not available. Updating timestamp and terminating.");
                    _appMan.UpdatePackageManifestTimestamp();
                    return false;
                }

                _log.LogDebug("A new application package is available. Initiating the application update.");

                _log.LogDebug("Cleaning up package storage...");
                // Storage is emptied before the download so that leftovers from earlier runs,
                // including extracted folders, do not mix with the new package.
                _pacStorage.CleanUpStorage();

                _log.LogDebug("Downloading package from DORDALIX");
                Stream packageStream = await _pacProvider.GetLatestPackage();
                string packageLocalPath = await _pacStorage.StorePackage(packageStream);
                _log.LogDebug("The new application package has been saved to [{0}]", packageLocalPath);

                // The extraction folder sits beside the stored file and takes its name without the
                // extension; for example, updates/gw_<stamp>.exe extracts into updates/gw_<stamp>.
                string storageLocation = Path.Combine(Path.GetDirectoryName(packageLocalPath), Path.GetFileNameWithoutExtension(packageLocalPath));
                _log.LogDebug("Extracting the new package to [{0}]...", storageLocation);
                _pacExtractor.ExtractPackage(packageLocalPath, storageLocation);

                _log.LogDebug("Checking the new package manifest...");
                string manifestLocation = Path.Combine(storageLocation, _appMan.PackageAppFolder, _appMan.DefaultManifestLocation);
                // A parse failure ends in the outer catch before the replica is stopped.
                PackageManifest newManifest = _manifestParser.Parse(manifestLocation);
                _log.LogDebug("New manifest: [{0}]", newManifest);

                ApplicationComponent updatableComponent = _appMan.GetHighestUpdatableComponent(curManifest, newManifest);
                _log.LogDebug("Highest updatable component: [{0}]", updatableComponent);

                // None still counts as success and falls through to the final cleanup.
                if (updatableComponent == ApplicationComponent.None)
                {
                    _log.LogDebug("No updates are pending...");
                }
                else if (updatableComponent == ApplicationComponent.Replica)
                {
                    _log.LogDebug("Replica update is required. Updating...");
                    if (!this.UpdateReplica(storageLocation, newManifest))
                    {
                        return false;
                    }
                }
                else
                {
                    // Higher-level components are not installed here. The new manifest is stored
                    // as pending and true is returned without the second cleanup, so the stored
                    // and extracted package stay on disk.
                    _log.LogWarning("Hi-level component update is required.");

                    _log.LogDebug("Generating updated package manifest...");
                    _appMan.SetPendingPackageManifest(newManifest);

                    return true;
                }

                _log.LogDebug("Cleaning up package storage...");
                _pacStorage.CleanUpStorage();
               
                return true;
            }

            catch(Exception ex)
            {
                _log.LogError("Unexpected exception during application update. {0}", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// The backup and replica paths are resolved before the try, so a failure there propagates
        /// without stopping the replica. Inside the try, the finally block restarts the replica in
        /// every case: after success, after a restore, or when the restore itself throws. A
        /// throwing restore then reaches the catch in UpdateApplication.
        /// </summary>
        private bool UpdateReplica(string extractedPackagePath, PackageManifest newManifest)
        {
            // Backups are named by local date, such as <BackupFolder>/<yyyyMMdd>.back, so two
            // updates on the same day use one backup folder.
            string dateString = string.Format("{0}.back", DateTime.Now.ToString("yyyyMMdd"));
            string backupLocation = Path.GetFullPath(Path.Combine(_backupMan.BackupFolder, dateString));
            string replicaLocation = Path.GetFullPath(_appMan.ReplicaFolder);
            
            try
            {
                _log.LogDebug("Terminating replica...");
                _appMan.StopReplica();

                _log.LogDebug("Backing up replica folder... [{0}] -> [{1}]", replicaLocation, backupLocation);
                // The backup must be complete before the folder is deleted, because the catch
                // below restores from it.
                _backupMan.BackupDirectory(replicaLocation, backupLocation);

                _log.LogDebug("Cleaning up replica folder [{0}]...", replicaLocation);
                // Emptying the folder first matters because DirectoryCopy does not overwrite
                // existing files.
                this.CleanUpReplicaFolder(replicaLocation);

                _log.LogDebug("Copying replica libraries...");
                this.CopyReplicaFiles(extractedPackagePath, replicaLocation);

                _log.LogDebug("Updating package manifest...");
                // The new manifest is saved only after the copy has finished, so a failed copy
                // leaves the installed manifest at the old version.
                _appMan.SaveNewPackageManifest(newManifest);

                _log.LogDebug("Replica has been updated");
                _auditLog.WriteEvent("system", AuditEventType.ROServiceUpdated,
                            AuditOutcome.Success, "");
                return true;
            }
            catch(Exception ex)
            {
                _log.LogCritical("Fatal error during replica update. Unable to update replica!");
                _log.LogCritical("--> {0}", ex.ToString());

                // Restore replica files
                _log.LogWarning("Restoring replica backup... [{0}] -> [{1}]", replicaLocation, backupLocation);
                // The failure audit event is written before the restore, so it is recorded even if
                // the restore throws.
                _auditLog.WriteEvent("system", AuditEventType.ROServiceUpdated,
                            AuditOutcome.Failure, "");
                _backupMan.RestoreDirectory(replicaLocation, backupLocation);
                return false;
            }
            finally
            {
                _log.LogDebug("Starting replica...");
                _appMan.StartReplica();
            }
        }

        /// <summary>
        /// Deleting and recreating leaves an empty folder at the same path, whether or not the
        /// folder existed before.
        /// </summary>
        private void CleanUpReplicaFolder(string replicaFolder)
        {
            // Delete directory if it exists
            if (Directory.Exists(replicaFolder))
            {
                Directory.Delete(replicaFolder, true);
            }

            // Create empty directory
            Directory.CreateDirectory(replicaFolder);
        }

        private void CopyReplicaFiles(string extractedPackagePath, string destinationReplicaFolder)
        {
            // The source is the replica folder's relative path inside the extracted package's
            // application folder. ReplicaFolder therefore serves as both the installed location
            // and the location inside the package.
            string packageReplicaLocation = Path.GetFullPath(Path.Combine(extractedPackagePath, _appMan.PackageAppFolder, _appMan.ReplicaFolder));

            DirectoryCopy(packageReplicaLocation, destinationReplicaFolder, true);
        }

        /// <summary>
        /// Copies a directory's files and then recurses into its subdirectories, depth-first. A
        /// missing source throws DirectoryNotFoundException, which UpdateReplica catches and
        /// answers with a restore.
        /// </summary>
        private void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }

            // Subdirectories are listed before the destination is created, so a new destination
            // nested inside the source is not copied into itself.
            DirectoryInfo[] dirs = dir.GetDirectories();
            
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            foreach (FileInfo file in dir.GetFiles())
            {
                string destFilePath = Path.Combine(destDirName, file.Name);
                _log.LogDebug("Copying [{0}] -> [{1}]", file.Name, destFilePath);
                // Overwrite is false, so an existing destination file throws IOException; the
                // emptied replica folder avoids that case.
                file.CopyTo(destFilePath, false);
            }

            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string destSubDir = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, destSubDir, copySubDirs);
                }
            }
        }
    }
}
