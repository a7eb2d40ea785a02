/*
 * Zips a directory into a backup file, and restores one by replacing a directory with the
 * archive's contents, using System.IO.Compression.
 */
using SyreVo.Recovery.AutoUpdate.Backup.Abstract;
using System;
using System.IO;
using System.IO.Compression;

namespace SyreVo.Recovery.AutoUpdate.Backup
{
    public class BackupManager : IBackupManager
    {
        public string BackupFolder
        {
            get
            {
                // Relative, so it resolves against the current working directory.
                return "backups";
            }
        }

        public void BackupDirectory(string sourceDirectory, string destinationBackupFile)
        {
            string destinationDirectory = Path.GetDirectoryName(destinationBackupFile);

            if (!Directory.Exists(destinationDirectory))
            {
                Directory.CreateDirectory(destinationDirectory);
            }

            if (File.Exists(destinationBackupFile))
            {
                //Delete existing backup.
                File.Delete(destinationBackupFile);
            }

            // CreateFromDirectory throws if the file already exists, hence the delete above; the
            // archive holds the directory's contents, not the directory itself.
            ZipFile.CreateFromDirectory(sourceDirectory, destinationBackupFile);
        }

        public void RestoreDirectory(string targetDirectory, string sourceBackupFile)
        {
            try
            {
                //Delete target if it already exists.
                if (Directory.Exists(targetDirectory))
                {
                    // The recursive delete ensures ExtractToDirectory finds no existing files,
                    // which it would refuse to overwrite. If extraction then fails, the target
                    // stays empty or partly filled.
                    Directory.Delete(targetDirectory, true);
                }

                Directory.CreateDirectory(targetDirectory);

                ZipFile.ExtractToDirectory(sourceBackupFile, targetDirectory);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed to restore replica backup!");
                Console.WriteLine(ex.ToString());
                // Rethrows after printing, so callers still see the failure.
                throw;
            }
        }
    }
}
