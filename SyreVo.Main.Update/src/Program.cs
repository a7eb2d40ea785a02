/*
 * Command-line updater for the gateway install. It checks that auto-upgrade is on and compares the
 * installed manifest with a pending or newly downloaded one. It then either copies the new
 * package's files over the install or reports through its exit code that no update applies or that
 * a service upgrade is needed. Main maps the results to exit codes 0, 1 and 10, and any exception
 * to 11 after stamping the current manifest. The current manifest's updateTimestamp throttles
 * checks: a pending manifest is trusted while the stamp is under a day old, and several outcomes
 * reset the stamp to now.
 */
using System;
using System.Linq;
using System.Net;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using SyreVo.Main.Update.DataAccess;
using SyreVo.Main.Update.DataAccess.Abstract;
using SyreVo.Main.Update.DataAccess.Models;
using SyreVo.Main.Update.Helpers;
using SyreVo.Main.Update.Helpers.Abstract;
using SyreVo.Main.Update.Helpers.Models;
using SyreVo.Main.Update.Dordalix;
using SyreVo.Main.Update.Dordalix.Abstract;
using SyreVo.Main.Update;
using AuditEventType = SyreVo.Utility.DomainModel.Gateway.EventType;
using AuditEventOutcome = SyreVo.Utility.DomainModel.Gateway.Outcome;

namespace SyreVo.Main.Update
{
	internal static class Program
	{
		/// <summary>
		/// These values are not exit codes; MainAsync maps them.
		/// </summary>
		private enum UpdateResult
		{
			SuccessfullyUpdated = 0,
			NoUpdates = 1,
			NeedUpgradeService = 2
		}

		/// <summary>
		/// The ../ paths resolve against the working directory; ManifestInPackage is relative to an
		/// extracted package folder.
		/// </summary>
		private static class Config
		{
			public const string SevenZip          = @"../util/7za.exe";
			public const string ManifestCurrent   = @"../conf/PackageManifest.json";
			public const string ManifestPending   = @"../conf/PackageManifest_PendingUpdates.json";
			public const string ManifestInPackage = @"conf/PackageManifest.json";
			public const string DownloadFolder    = @"../updates";

			public static string DbSalt
			{
				get { return lazyDbSalt.Value; }
			}

			/// <summary>
			/// Entries are either strings for exact, case-insensitive paths or Regex objects;
			/// ExcludeFromExtract checks the type of each.
			/// </summary>
			public static object[] ExcludeUpdatePaths
			{
				get { return lazyExcludedUpdatePaths.Value; }
			}

			public static GwDbFirebirdConfig DbConfig
			{
				get { return lazyDbConfig.Value; }
			}

			/// <summary>
			/// Built once, on first use, from a fixed byte table with one char per byte, and handed
			/// out as a plain string; DbConfig uses it as the database password.
			/// </summary>
			private static readonly Lazy<string>                   lazyDbSalt             = new Lazy<string>(() => { var secure = new SecureString();  foreach (var c in new byte[] { 80, 76, 65, 67, 69, 72, 79, 76, 68, 69, 82 }) { var s = (char)Convert.ToInt32(c); secure.AppendChar(s);} return new NetworkCredential(string.Empty, secure).Password; });
			/// <summary>
			/// Install files the update never overwrites: the listed configuration files and
			/// everything under lib/.
			/// </summary>
			private static readonly Lazy<object[]>                 lazyExcludedUpdatePaths= new Lazy<object[]>(() => { return new object[] { @"conf/appsettings.json", @"conf/ProfileMain.json", @"conf/DiscoveryDefaultConfiguration.json", @"conf/DatabaseConfiguration.json", new Regex(@"^lib/.*", RegexOptions.IgnoreCase)}; });
			/// <summary>
			/// The embedded client path picks x86 or x64 by pointer size (4 bytes means a 32-bit
			/// process) and is made absolute against the working directory.
			/// </summary>
			private static readonly Lazy<GwDbFirebirdConfig>       lazyDbConfig           = new Lazy<GwDbFirebirdConfig>(() => new GwDbFirebirdConfig {FbDll = new System.IO.FileInfo(System.IO.Path.Combine(@"fembed", IntPtr.Size == 4 ? @"x86" : @"x64", @"fbembed.dll")).FullName,Host = "localhost",Port = 3050,DbPath = @"..\database\Firebird\GWDB.fdb",User = "SYSDBA",Pass = DbSalt });
		}

		public static void Main(string[] args)
		{
			// Blocks until MainAsync finishes; Environment.Exit inside it ends the process with
			// the chosen code.
			MainAsync(args).Wait();
		}

		public static async Task MainAsync(string[] s)
		{
			var log           = new FileLogger(@"../log/service/Log-01.log");
			var fileService   = new FileService(@"../util/7za.exe");
			var settingsProvider = new GwDbSettingsProvider(new GwDbConnectionFirebird(Config.DbConfig));

			// Stays 0 for SuccessfullyUpdated.
			var exitCode = 0;
			try
			{
				// The factory lets Update create the server client only after the settings have
				// been read.
				var status = await Update(log, fileService, settingsProvider, (setting) => { return new DordalixClient(setting); });
				switch (status)
				{
					case UpdateResult.NeedUpgradeService: 
						exitCode = 10; 
						break;

					case UpdateResult.NoUpdates:          
						exitCode = 1; 
						break;
				}
			}
			catch (Exception e)
			{
				// Any failure, including one rethrown after a Fail audit entry, gives exit code 11
				// and stamps the current manifest with the current time.
				log.Write("Failed: " + e);
				exitCode = 11;
				log.Write("Update current manifest timestamp");
				fileService.UpdateManifestTimestamp(Config.ManifestCurrent, null);
			}
			Environment.Exit(exitCode);
		}

		private static async Task<UpdateResult> Update(ILogger                     log,
		                                                IFileService               fileService,
		                                                ISettingsProvider          settingsProvider,
		                                                Func<DordalixSettings, IDordalixClient> createDordalixClient)
		{
			log.Write("Update started");
			// When auto-upgrade is off, nothing else is read and the manifest is left untouched.
			if (!settingsProvider.IsAutoUpgradeEnabled())
			{
				log.Write("IsAutoUpgradeEnabled=false");
				return UpdateResult.NoUpdates;
			}

			// A missing or malformed current manifest throws and ends the run with exit code 11.
			var currentManifest = ManifestHelper.Parse(fileService.GetFileText(Config.ManifestCurrent), "current manifest");
			
			// PackageManifest_PendingUpdates.json already exists, if it is not stale, check it and not go to DORDALIX
			if (fileService.Exists(Config.ManifestPending) && !IsTimestampStale(currentManifest))
			{
				log.Write($"{Config.ManifestPending} exists");
				// Inside this branch the stamp is fresh, so null here means the pending manifest
				// has a newer master or replica, and the run goes on to the server.
				var pendingUpdatesCheckResult = CheckManifests(currentManifest, fileService.GetFileText(Config.ManifestPending));
				log.Write("Check pending manifest result=" + pendingUpdatesCheckResult);
				if (pendingUpdatesCheckResult != null)
				{
					return pendingUpdatesCheckResult.Value;
				}
			}

			log.Write($"{Config.ManifestPending} not exists or timestamp stale, getting dordalix settings from database");
			// Throws if the gateway has no registration row.
			var dordalixSettings = settingsProvider.GetDordalixSettings();
			var dordalixClient = createDordalixClient(dordalixSettings);

			log.Write("GetLatestSyreVoPackage");
			var latestPackage = await dordalixClient.GetLatestSyreVoPackage();
			// Only a package version strictly above the installed manifest version continues; for
			// example, 5.2 against an installed 5.2 stops here. A version string that Version
			// cannot parse throws.
			if (new Version(latestPackage.PackageVersion).CompareTo(currentManifest.Version) <= 0)
			{
				log.Write($"SyreVo version from DORDALIX: {latestPackage.PackageVersion}, no updates");
				fileService.UpdateManifestTimestamp(Config.ManifestCurrent, null);
				return UpdateResult.NoUpdates;
			}

			var file = await CheckExistsOrDownload(log, fileService, dordalixClient, latestPackage.Url);
			
			// For example, ../updates/gw_<date>.exe is extracted to ../updates/gw_<date>, and the
			// package content is expected in its syrevo subfolder.
			var extractFolder = System.IO.Path.Combine(Config.DownloadFolder, System.IO.Path.GetFileNameWithoutExtension(file));
			var packageContentFolder = System.IO.Path.Combine(extractFolder, @"syrevo");
			// A syrevo folder left by an earlier run is reused without extracting again.
			if (!fileService.Exists(packageContentFolder))
			{
				log.Write($"Extracting package {file} to {extractFolder}");
				try
				{
					fileService.Extract(file, extractFolder);
				}
				catch (Exception e)
				{
					log.Write($"Fail to extract package {e}");
					// Removing the download folder makes the next run download the package again.
					fileService.Delete(Config.DownloadFolder);
					fileService.UpdateManifestTimestamp(Config.ManifestCurrent,
					                                     DateTime.UtcNow.AddHours(-23)); // force update after 1 hour
				}
			}

			var fileReadManifestPath = System.IO.Path.Combine(packageContentFolder, Config.ManifestInPackage);
			var newManifestJson = fileService.GetFileText(fileReadManifestPath);
			log.Write($"New manifest: {newManifestJson}");
			// The new manifest is saved as pending before it is checked, so a later run can decide
			// from it without downloading while the stamp is fresh.
			fileService.WriteFile(Config.ManifestPending, newManifestJson);

			// NeedUpgradeService returns without stamping the manifest, NoUpdates stamps it, and
			// null goes on to copy the files.
			var upgradeAgentCheckResult = CheckManifests(currentManifest, newManifestJson);
			log.Write("Check downloaded package manifest result=" + upgradeAgentCheckResult);
			if (upgradeAgentCheckResult != null)
			{
				if (upgradeAgentCheckResult == UpdateResult.NoUpdates)
				{
					fileService.UpdateManifestTimestamp(Config.ManifestCurrent, null);
				}
				return upgradeAgentCheckResult.Value;
			}

			try
			{
				// Excluded paths keep their installed copy; for example, conf/appsettings.json and
				// lib/x.dll are skipped while conf/other.json is copied.
				var filesToCopy = fileService.GetRelativeFiles(packageContentFolder).Where(relativeFile => !ExcludeFromExtract(relativeFile)).ToList();
				log.Write($"Copying {filesToCopy.Count} files");
				foreach (var fileToCopy in filesToCopy)
				{
					// fileWritePath is the copy source inside the package, and fileReadPath is the
					// target in the install, one level above the working directory.
					var fileWritePath = System.IO.Path.Combine(packageContentFolder, fileToCopy);
					var fileReadPath = System.IO.Path.Combine(@"..", fileToCopy);
					fileService.Copy(fileWritePath, fileReadPath);
				}

				log.Write($"Deleting folder {Config.DownloadFolder}");
				// Cleanup and the stamp run only after every file has been copied; a copy failure
				// leaves the download and the pending manifest in place.
				fileService.Delete(Config.DownloadFolder);
				log.Write($"Deleting {Config.ManifestPending}");
				fileService.Delete(Config.ManifestPending);
				log.Write("Update completed successfully");
				fileService.UpdateManifestTimestamp(Config.ManifestCurrent, null);

				// Audit failures are only logged, so they cannot turn a finished update into a
				// failure.
				WriteAuditEvent(settingsProvider, log, AuditEventOutcome.Success);
				return UpdateResult.SuccessfullyUpdated;
			}
			catch
			{
				// Records the failure and rethrows, so Main still sets exit code 11.
				WriteAuditEvent(settingsProvider, log, AuditEventOutcome.Fail);
				throw;
			}
		}

		/// <summary>
		/// Logs and swallows any error from the audit write; the description is left empty.
		/// </summary>
		private static void WriteAuditEvent(ISettingsProvider db, ILogger log, AuditEventOutcome outcome)
		{
			try
			{
				db.WriteAuditEvent(AuditEventType.ApplicationUpdate, outcome, "");
			}
			catch (Exception e)
			{
				log.Write("WriteAuditEvent failed: " + e);
			}
		}

		private static async Task<string> CheckExistsOrDownload(ILogger               log,
		                                                        IFileService         fileService,
		                                                        IDordalixClient           dordalixClient,
		                                                        string               url)
		{
			// Named by today's local date, so a file downloaded earlier the same day is reused,
			// while on a new day a fresh download replaces the whole folder.
			var fileName = $"gw_{DateTime.Now:yyyyMMdd}.exe";
			log.Write("Latest package: " + fileName);

			var downloadedFile = System.IO.Path.Combine(Config.DownloadFolder, fileName);
			if (fileService.Exists(downloadedFile))
			{
				log.Write("Latest package is already downloaded");
			}
			else
			{
				log.Write("Downloading latest package");
				// Clears earlier downloads and extractions before fetching.
				fileService.Delete(Config.DownloadFolder);
				await dordalixClient.DownloadPackage(url, downloadedFile);
				log.Write("Latest package successfully downloaded");
			}

			return downloadedFile;
		}

		/// <summary>
		/// Returns NeedUpgradeService if either service version grew, null if the master or replica
		/// grew or the stamp is stale, and NoUpdates otherwise. For example, GWManager 1.0 to 1.1
		/// gives NeedUpgradeService even when the master grew too.
		/// </summary>
		private static UpdateResult? CheckManifests(PackageManifestVersions currentManifest, string newManifestJson)
		{
			var newManifest = ManifestHelper.Parse(newManifestJson, "new manifest");
			if (newManifest.GWManager.CompareTo(currentManifest.GWManager) > 0 ||
			    newManifest.Recovery.CompareTo(currentManifest.Recovery) > 0)
			{
				return UpdateResult.NeedUpgradeService;
			}

			if (newManifest.Master.CompareTo(currentManifest.Master)   > 0 ||
			    newManifest.Replica.CompareTo(currentManifest.Replica) > 0 ||
			    IsTimestampStale(currentManifest))
			{
				return null;
			}

			return UpdateResult.NoUpdates;
		}

		private static bool IsTimestampStale(PackageManifestVersions manifest)
		{
			// A missing stamp never counts as stale; a stamp 25 hours old is stale, while one 23
			// hours old is not.
			return manifest.UpdateTimestamp != null && (DateTime.UtcNow - manifest.UpdateTimestamp.Value).TotalDays > 1;
		}

		private static bool ExcludeFromExtract(string file)
		{
			foreach (var excludePath in Config.ExcludeUpdatePaths)
			{
				// A string must equal the whole relative path, ignoring case; a Regex decides by
				// its own pattern, here lib/ at the start.
				if (excludePath is string && file.Equals((string)excludePath, StringComparison.InvariantCultureIgnoreCase)) { return true; }
				if (excludePath is Regex  && ((Regex)excludePath).IsMatch(file)                                            ) { return true; }
			}

			return false;
		}
	}
}
