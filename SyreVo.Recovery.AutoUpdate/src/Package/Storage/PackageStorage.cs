/*
 * Saves a downloaded update package to disk and later wipes the storage folder. StorePackage
 * resolves an "updates" folder against the process's current directory and creates it when absent.
 * It then copies the caller's stream into a file named after the current local date and returns
 * the file's full path. CleanUpStorage deletes that same folder tree, so a cleanup removes what
 * StorePackage wrote.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyreVo.Recovery.AutoUpdate.Package.Storage.Abstract;

namespace SyreVo.Recovery.AutoUpdate.Package.Storage
{
    public class PackageStorage : IPackageStorage
    {
        /// <summary>
        /// The {0} slot receives an eight-digit year-month-day stamp, so only one package name
        /// exists per local day.
        /// </summary>
        private const string FileNameFormat = @"gw_{0}.exe";
        private const string PackageFolder = "updates";
        private readonly ILogger<PackageStorage> _log;
        
        public PackageStorage(ILogger<PackageStorage> log)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }

            _log = log;
        }

        public async Task<string> StorePackage(Stream packageStream)
        {
            try
            {
                // GetFullPath resolves the relative folder against the current working directory,
                // so the location changes if the process starts from a different directory.
                string packageFolderPath = Path.GetFullPath(PackageFolder);
                string dateString = DateTime.Now.ToString("yyyyMMdd");
                string fileName = string.Format(FileNameFormat, dateString);

                string filePath = Path.Combine(packageFolderPath, fileName);

                _log.LogDebug("Storing package. Storage folder: [{0}]", packageFolderPath);
                
                if (!Directory.Exists(packageFolderPath))
                {
                    Directory.CreateDirectory(packageFolderPath);
                }

                // FileMode.Create truncates an existing file, so a second package stored on the
                // same day replaces the first. The input stream is not disposed here; the caller
                // keeps ownership of it.
                using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    _log.LogDebug("Saving package to storage... [{0}]", filePath);

                    await packageStream.CopyToAsync(fs);
                }

                return filePath;
            }
            catch(Exception ex)
            {
                _log.LogError("Unable to save package to storage. {0}", ex.ToString());
                // Rethrows after logging so the caller can abort the update, whereas
                // CleanUpStorage logs its errors and swallows them.
                throw;
            }
        }

        public void CleanUpStorage()
        {
            try
            {
                string updateFolderLocation = Path.GetFullPath(PackageFolder);

                _log.LogDebug("Cleaning up package storage... [{0}]", updateFolderLocation);

                if (Directory.Exists(updateFolderLocation))
                {
                    foreach (string file in Directory.EnumerateFiles(updateFolderLocation, "*", SearchOption.AllDirectories))
                    {
                        _log.LogDebug("Marking file as RW: [{0}]", file);
                        // Clearing ReadOnly first matters because a recursive Directory.Delete
                        // throws on read-only files.
                        File.SetAttributes(file,  File.GetAttributes(file) & ~(FileAttributes.ReadOnly));
                    }

                    Directory.Delete(updateFolderLocation, true);

                    _log.LogDebug("Deleted. [{0}]", updateFolderLocation);
                }
            }
            catch(Exception ex)
            {
                _log.LogError("Unable to clean up storage. {0}", ex.ToString());
            }
        }
    }
}
