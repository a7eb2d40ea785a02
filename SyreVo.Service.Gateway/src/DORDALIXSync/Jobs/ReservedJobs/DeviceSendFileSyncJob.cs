/*
 * Sends a file to devices as a print job. The file is downloaded from the task's URL through the
 * gateway's authenticated download and stored in file storage as a print file. A printing task
 * carrying the stored file's id and the device list is then scheduled through the TCP send-data
 * service. GetDownloadUrl and DownloadFileAsync are virtual, so a derived job can change the
 * file's source while keeping the rest of the flow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using KDM.Service.TCPSendData.Service.Abstract;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.FileStorage;
using OBROVIK.Utility.FileStorage.Models;
using OBROVIK.Utility.DomainModel.TcpSendData;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Internal;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.ReservedTasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs
{
    public class DeviceSendFileSyncJob : BaseReservedTaskJob
    {
        private readonly IGatewayService _gatewayService;
        private readonly IFileStorage _fileStorage;
        private readonly ITcpSendDataService _tcpSendDataService;
        /// <summary>
        /// The category type is AutoFirmwareUpgradePreprintingSyncJob even here, so entries from
        /// plain send-file jobs are logged under that category.
        /// </summary>
        private readonly ILogger<AutoFirmwareUpgradePreprintingSyncJob> _logger; 

        public DeviceSendFileSyncJob()
        {
            IDependencyInjection di = IoC.Instance();
            _gatewayService = di.GetRequiredService<IGatewayService>();
            _fileStorage = di.GetRequiredService<IFileStorage>();
            _tcpSendDataService = di.GetRequiredService<ITcpSendDataService>();
            _logger = di.GetRequiredService<ILogger<AutoFirmwareUpgradePreprintingSyncJob>>();
        }

        public override ReservedTaskJobType ReservedJobType => ReservedTaskJobType.DeviceSendFile;
        
        /// <summary>
        /// Any failure in download, storage or scheduling is logged and the method returns
        /// normally, so callers cannot tell whether printing was scheduled.
        /// </summary>
        protected override async Task StartReservedTaskAsync(string[] devicesId, ReservedTask task)
        {
            try
            {
                await SchedulePrintingTaskAsync(devicesId, task);
            }
            catch (Exception e)
            {
                _logger.SecureLogError(e, $"The exception occured during schedule printing task");
            }
        }
        
        /// <summary>
        /// The file must be downloaded and stored first, because the print request needs the
        /// storage id; a failed download therefore schedules nothing.
        /// </summary>
        private async Task SchedulePrintingTaskAsync(string[] devicesId, ReservedTask task)
        {
            string fileId = await DownloadFileAsync(task);
            
            var request = new PrintRequest
            {
                FileId = fileId,
                DeviceIds = new List<string>(devicesId)
            };
            
            _logger.LogDebug("Schedule printing task");

            await _tcpSendDataService.SchedulePrintingTask(request, task.Id);
        }
        
        protected virtual async Task<string> DownloadFileAsync(ReservedTask task)
        {
            string url = GetDownloadUrl(task);
            
            // Null and empty URLs are rejected before any network call; the message then has
            // nothing after the colon.
            if (string.IsNullOrEmpty(url))
            {
                throw new Exception("Wrong download url: " + url);
            }

            _logger.LogDebug("Download file: \"" + url + "\"");
            
            Stream fileStream = await _gatewayService.DownloadFileWithAuth(url); 
            
            // The null-conditional keeps this log line from throwing before the null check below.
            _logger.LogDebug($"Size file: \"{fileStream?.Length}\" bytes");

            if (fileStream == null)
            {
                throw new InvalidOperationException("Cannot download file by " + url);
            }
            
            // Every stored file gets the same friendly name "printFile" and the Print file type.
            StoreFileResult fileStorageResult = await _fileStorage.StoreFile(new FileDescriptor
            {
                FileStream = fileStream,
                FileType = FileType.Print,
                FriendlyFileName = "printFile"
            });
            
            _logger.LogDebug("FileId: \"" + fileStorageResult.UniqueFileIdentifier + "\"");

            // This identifier becomes the FileId of the print request.
            return fileStorageResult.UniqueFileIdentifier;
        }

        protected virtual string GetDownloadUrl(ReservedTask task)
        {
            return task.Request?.ReservedTaskOperation?.SendFile?.DownloadUrl;
        }
    }
}
