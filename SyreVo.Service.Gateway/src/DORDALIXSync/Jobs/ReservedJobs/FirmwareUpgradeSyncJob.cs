/*
 * Runs the firmware-upgrade kind of reserved task. It takes the firmware package from the task's
 * request, makes sure each of the package's files is in file storage, and then schedules the
 * upgrade for the given devices under the task id. A file already recorded under its package key
 * is not downloaded again. A task without a package throws, and the base job logs that before it
 * marks unfinished devices failed.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using KDM.Service.FirmwareUpgrade.Service;
using KDM.Service.FirmwareUpgrade.Service.Abstract;
using OBROVIK.Utility.FileStorage;
using OBROVIK.Utility.FileStorage.Models;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Internal;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.ReservedTasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs
{
    /// <summary>Reserved task "firmware upgrade": downloads the task's firmware package and hands it to the device firmware upgrade.</summary>
    public class FirmwareUpgradeSyncJob : BaseReservedTaskJob
    {
        public override ReservedTaskJobType ReservedJobType => ReservedTaskJobType.FirmwareUpgrade;

        /// <summary>
        /// This is virtual, so overriding it changes where the package is read from without
        /// touching the download and scheduling steps.
        /// </summary>
        protected virtual FirmwarePackage GetFirmwarePackage(ReservedTask task)
        {
            // If any level of the request chain is missing, the result is null.
            return task.Request?.ReservedTaskOperation?.FwUpgrade?.FirmwarePackage;
        }

        protected override async Task StartReservedTaskAsync(string[] devicesId, ReservedTask task)
        {
            FirmwarePackage package = GetFirmwarePackage(task);
            if (package == null)
            {
                throw new Exception($"Reserved task {task.Id} has no firmware package");
            }

            // All downloads are awaited before the upgrade is scheduled.
            await DownloadFilesAsync(package);
            await IoC.Instance().GetRequiredService<IFirmwareUpgradeService>().ScheduleReservedTaskFirmwareUpgrade(devicesId, package, task.Id);
        }

        /// <summary>Downloads the package's files that are not in the file storage yet (once per package file).</summary>
        private static async Task DownloadFilesAsync(FirmwarePackage package)
        {
            var dataAccess = IoC.Instance().GetRequiredService<IReservedTaskDataAccess>();
            foreach (FirmwareDataInformation data in FirmwareUpgradeService.GetFiles(package))
            {
                string key = FirmwareUpgradeService.GetFileKey(package, data);
                // A stored file id for this key means the file is skipped, so running the same
                // package again reuses the earlier upload.
                if (dataAccess.GetFileIdByPackage(key) != null)
                {
                    continue;
                }
                // The download stream is disposed once the file has been stored from it.
                using (Stream stream = await IoC.Instance().GetRequiredService<IGatewayService>().DownloadFileWithAuth(data.DownloadUrl))
                {
                    var stored = await IoC.Instance().GetRequiredService<IFileStorage>().StoreFile(new FileDescriptor { FileStream = stream, FileType = FileType.Print, FriendlyFileName = data.Filename });
                    // The package file key is then linked to the new storage identifier, and a
                    // mapping that already exists is replaced.
                    dataAccess.SaveOrUpdateFileIdForPackage(key, stored.UniqueFileIdentifier);
                }
            }
        }
    }
}
