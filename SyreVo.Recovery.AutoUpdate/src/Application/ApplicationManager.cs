/*
 * Keeps the local package manifest files and the Replica process under the update flow's control.
 * Manifests are read and written through the injected parser at paths resolved from the working
 * directory: the current one is conf/PackageManifest.json, with a pending one beside it.
 * GetHighestUpdatableComponent ranks version increases between two manifests.
 * AreKnownHiLevelUpdatesPending uses that ranking to decide whether a pending manifest still names
 * a higher-level update or can be deleted. Every save stamps the manifest with a UTC timestamp,
 * and Replica is started and stopped through the injected watchdog.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Main.ProcessController;
using SyreVo.Recovery.AutoUpdate.Package.Manifest;
using SyreVo.Recovery.AutoUpdate.Package.Manifest.Abstract;
using System;
using System.IO;

namespace SyreVo.Recovery.AutoUpdate.Application
{
    public class ApplicationManager : SyreVo.Recovery.AutoUpdate.Application.Abstract.IApplicationManager
    {
        /// <summary>
        /// Relative root, so both full-path properties resolve against the process's current
        /// working directory each time they are read, not against the executable's folder.
        /// </summary>
        private const string RootDirectory = @"./";

        private readonly ILogger<ApplicationManager> _log;
        /// <summary>
        /// Watchdog that StopReplica and StartReplica drive; it is the only collaborator used to
        /// start and stop Replica.
        /// </summary>
        private readonly IWatchdog _dog;
        private readonly IPackageManifestParser _manifestParser;

        public string DefaultManifestLocation
        {
            get
            {
                return "conf/PackageManifest.json";
            }
        }

        public string PendingUpdatesManifestLocation
        {
            get
            {
                return "conf/PackageManifest_PendingUpdates.json";
            }
        }

        public string ReplicaFolder
        {
            get
            {
                return "libReplica";
            }
        }

        public string PackageAppFolder
        {
            get
            {
                return "syrevo";
            }
        }

        public string PackageManifestFullPath
        {
            get
            {
                // Recomputed on every read; e.g. with working directory /opt/agent this gives
                // /opt/agent/conf/PackageManifest.json.
                return Path.GetFullPath(Path.Combine(RootDirectory, this.DefaultManifestLocation));
            }
        }

        public string PendingManifestFullPath
        {
            get
            {
                return Path.GetFullPath(Path.Combine(RootDirectory, this.PendingUpdatesManifestLocation));
            }
        }

        public ApplicationManager(IWatchdog dog,
            IPackageManifestParser manifestParser,
            ILogger<ApplicationManager> log)
        {
            // Each dependency is checked here so a missing one fails at construction rather than
            // on first use.
            if (dog == null)
            {
                throw new ArgumentNullException("dog");
            }

            if (log == null)
            {
                throw new ArgumentNullException("log");
            }

            if (manifestParser == null)
            {
                throw new ArgumentNullException("manifestParser");
            }

            _dog = dog;
            _log = log;
            _manifestParser = manifestParser;
        }

        public PackageManifest GetCurrentPackageManifest()
        {
            try
            {
                // With the shown parser, malformed JSON already yields an empty manifest, so
                // exceptions reaching the handler come from opening the file, e.g. when it does
                // not exist.
                return _manifestParser.Parse(PackageManifestFullPath);
            }
            catch (Exception ex)
            {
                _log.LogWarning(ex, "Unable to read package manifest [{0}]", PackageManifestFullPath);
                return new PackageManifest();
            }
        }

        public PackageManifest GetPendingPackageManifest()
        {
            try
            {
                // A missing file and any read error both produce null, which callers treat as no
                // pending update.
                if (File.Exists(PendingManifestFullPath))
                {
                    return _manifestParser.Parse(PendingManifestFullPath);
                }
            }
            catch
            {
            }

            return null;
        }

        public void SetPendingPackageManifest(PackageManifest packageManifest)
        {
            this._log.LogDebug("Saving pending package manifest to [{0}]", PendingManifestFullPath);
            // Overwrites the timestamp on the caller's object; Save opens the file with
            // FileMode.Create, replacing any earlier pending file.
            packageManifest.UpdateTimestamp = this.GetCurrentTimestamp();
            _manifestParser.Save(PendingManifestFullPath, packageManifest);
        }

        /// <summary>
        /// Gets the highest-priority component whose version has increased
        /// between the old and new manifest.
        /// </summary>
        /// <param name="currentManifest">Current PackageManifest</param>
        /// <param name="newManifest">New PackageManifest</param>
        /// <returns>Highest-priority updatable component, or None</returns>
        public ApplicationComponent GetHighestUpdatableComponent
            (PackageManifest currentManifest, PackageManifest newManifest)
        {
            VersionInfo OldManifestVersion = VersionInfo.Parse(currentManifest.ManifestVersion);
            VersionInfo NewManifestVersion = VersionInfo.Parse(newManifest.ManifestVersion);

            VersionInfo oldReplicaVersion = VersionInfo.Parse(currentManifest.ReplicaVersion);
            VersionInfo newReplicaVersion = VersionInfo.Parse(newManifest.ReplicaVersion);

            VersionInfo oldMasterVersion = VersionInfo.Parse(currentManifest.MasterVersion);
            VersionInfo newMasterVersion = VersionInfo.Parse(newManifest.MasterVersion);

            VersionInfo oldGWManagerVersion = VersionInfo.Parse(currentManifest.GWManagerServiceVersion);
            VersionInfo newGWManagerVersion = VersionInfo.Parse(newManifest.GWManagerServiceVersion);

            VersionInfo oldRecoverVersion = VersionInfo.Parse(currentManifest.RecoverServiceVersion);
            VersionInfo newRecoverVersion = VersionInfo.Parse(newManifest.RecoverServiceVersion);
            
            // Equal manifest versions short-circuit: component versions are not examined, so a
            // component change without a manifest version change is ignored.
            if (OldManifestVersion.CompareTo(NewManifestVersion) == VersionInfo.EQ)
            {
                return ApplicationComponent.None;
            }

            //Only update Recovery Service if its version has changed.
            if (oldRecoverVersion.CompareTo(newRecoverVersion) == VersionInfo.LT)
            {
                return ApplicationComponent.RecoverService;
            }

            //Only update GW Manager Service if its version has changed.
            if (oldGWManagerVersion.CompareTo(newGWManagerVersion) == VersionInfo.LT)
            {
                return ApplicationComponent.GWManagerService;
            }

            //Only update Master if its version has changed.
            if (oldMasterVersion.CompareTo(newMasterVersion) == VersionInfo.LT)
            {
                return ApplicationComponent.Master;
            }

            //Only update Replica service if its version has changed.
            if (oldReplicaVersion.CompareTo(newReplicaVersion) == VersionInfo.LT)
            {
                return ApplicationComponent.Replica;
            }
            
            // Reached when the manifest version differs but no component rose, e.g. only the
            // manifest version was bumped or components were lowered.
            return ApplicationComponent.None;
        }

        public bool AreKnownHiLevelUpdatesPending()
        {
            _log.LogDebug("Checking if known hi-level updates are pending.");

            // A missing or unreadable current manifest becomes an empty one, so its versions
            // compare as 0.0.0.0.
            PackageManifest currentManifest = this.GetCurrentPackageManifest();
            PackageManifest updatedManifest = this.GetPendingPackageManifest();

            // Null means the pending file is missing or could not be opened.
            if (updatedManifest == null)
            {
                _log.LogDebug("Updated package manifest does not exist. No hi-level updates are pending.");

                return false;
            }

            _log.LogDebug("The updated package manifest has been detected. Cross checking versions...");

            _log.LogDebug("Current: [{0}]", currentManifest);
            _log.LogDebug("Updated: [{0}]", updatedManifest);

            ApplicationComponent highestComponent = this.GetHighestUpdatableComponent(currentManifest, updatedManifest);
            
            _log.LogDebug("Highest updatable component: [{0}]", highestComponent);

            // A pending manifest that raises only Replica, or nothing, is deleted here, so later
            // calls return false early. Only recovery service, GW manager or Master increases keep
            // it on disk.
            if (highestComponent == ApplicationComponent.None ||
                highestComponent == ApplicationComponent.Replica)
            {
                _log.LogDebug("Removing updated manifest: [{0}]", this.PendingManifestFullPath);

                //Delete updated manifest if hi-level components are not outdated.
                if (File.Exists(this.PendingManifestFullPath))
                {
                    File.Delete(this.PendingManifestFullPath);
                }

                _log.LogDebug("No hi-level updates are pending.");

                return false;
            }

            _log.LogDebug("Detected need to update hi-level component. No reason to update Replica.");
            
            _log.LogWarning("Replica update has been skipped because other hi-level update is pending: [{0}]", highestComponent);
            
            // Returning true leaves the pending manifest in place, so the next check sees the same
            // update.
            return true;
        }
            
        public void SaveNewPackageManifest(PackageManifest newManifest)
        {
            _log.LogDebug("Saving new package manifest...");

            // Mutates the passed manifest before saving, so the caller's object carries the new
            // timestamp too.
            string timestamp = this.GetCurrentTimestamp();

            newManifest.UpdateTimestamp = timestamp;

            _log.LogDebug("PackageManifest: [{0}]", newManifest);

            // Overwrites the current manifest file; no copy of the previous content is kept here.
            _manifestParser.Save(PackageManifestFullPath, newManifest);
        }

        public void UpdatePackageManifestTimestamp()
        {
            string timestamp = this.GetCurrentTimestamp();

            _log.LogDebug("Updating package manifest timestamp. New timestamp: [{0}]", timestamp);

            PackageManifest manifest;

            try
            {
                // The shown parser swallows JSON errors, so only failures to open the file reach
                // the handlers below.
                manifest = _manifestParser.Parse(PackageManifestFullPath);
            }
            catch (Exception ex) when (File.Exists(PackageManifestFullPath))
            {
                // The exception filter picks this branch when the file exists but cannot be
                // opened, leaving it untouched rather than replacing it with an empty manifest.
                _log.LogError(ex, "Unable to read package manifest [{0}]; timestamp not updated.", PackageManifestFullPath);
                return;
            }
            catch
            {
                // No file yet: a new manifest is written that holds only the timestamp, with every
                // version field null.
                manifest = new PackageManifest();
            }

            _log.LogDebug("PackageManifest: [{0}] -> [{1}]", manifest.UpdateTimestamp, timestamp);

            manifest.UpdateTimestamp = timestamp;

            _manifestParser.Save(PackageManifestFullPath, manifest);

            // The pending manifest, if present, receives the same timestamp string so both files
            // agree.
            PackageManifest pending = this.GetPendingPackageManifest();

            if (pending != null)
            {
                _log.LogDebug("Pending PackageManifest: [{0}] -> [{1}]", pending.UpdateTimestamp, timestamp);

                pending.UpdateTimestamp = timestamp;

                _manifestParser.Save(PendingManifestFullPath, pending);
            }
        }

        public bool StartReplica()
        {
            _log.LogDebug("Starting Replica...");

            // Mirrors StopReplica in reverse: the watchdog is resumed only after Replica has been
            // started.
            _dog.StartReplica();

            _log.LogDebug("Resuming Watchdog...");

            _dog.Resume();

            // Always true; the result does not reflect the outcome of the watchdog calls.
            return true;
        }

        public bool StopReplica()
        {
            _log.LogDebug("Terminating Watchdog...");

            // The watchdog is suspended before Replica is stopped, so it is not active while
            // Replica goes down.
            this._dog.Suspend();

            _log.LogDebug("Terminating Replica...");

            _dog.StopReplica();

            return true;
        }

        private string GetCurrentTimestamp()
        {
            // UTC, 24-hour clock, second precision and no zone suffix; this string is what goes
            // into updateTimestamp.
            return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
