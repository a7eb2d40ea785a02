namespace SyreVo.Recovery.AutoUpdate.Backup.Abstract
{
    public interface IBackupManager
    {
        /// <summary>
        /// Gets default backup folder where all backups
        /// should be stored.
        /// </summary>
        string BackupFolder { get; }

        /// <summary>
        /// Backs up specified folder to destination file.
        /// </summary>
        /// <param name="sourceDirectory">Source directory to back up</param>
        /// <param name="destinationBackupFile">Destination backup file</param>
        void BackupDirectory(string sourceDirectory, string destinationBackupFile);

        /// <summary>
        /// Restores backup to a given directory
        /// </summary>
        /// <param name="targetDirectory">Target directory where backup will be restored</param>
        /// <param name="sourceBackupFile">Backup file used to restore backup</param>
        void RestoreDirectory(string targetDirectory, string sourceBackupFile);
    }
}
