/*
 * Pushes device settings to devices. A zip archive is downloaded from the task's device-setting
 * URL, and the full text of each entry becomes one WSDL command. The commands are then scheduled
 * as a single WSDL command task for the listed devices. Unlike the send-file job, no exception is
 * caught here, so any failure propagates out of StartReservedTaskAsync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using KDM.Service.TCPSendData.Service.Abstract;
using OBROVIK.Utility.DomainModel.TcpSendData;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Internal;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.ReservedTasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs
{
    public class DeviceSettingSyncJob : BaseReservedTaskJob
    {
        private readonly IGatewayService _gatewayService;
        private readonly ITcpSendDataService _tcpSendDataService;
        
        public DeviceSettingSyncJob()
        {
            IDependencyInjection di = IoC.Instance();
            _gatewayService = di.GetRequiredService<IGatewayService>();
            _tcpSendDataService = di.GetRequiredService<ITcpSendDataService>();
        }
        
        public override ReservedTaskJobType ReservedJobType => ReservedTaskJobType.DeviceSettings;
        
        protected override async Task StartReservedTaskAsync(string[] devicesId, ReservedTask task)
        {
            List<string> wsdlCommands = await DownloadWsdlRequestBodyAsync(task);

            var request = new WsdlSendDataRequest
            {
                DevicesId = devicesId,
                WsdlCommands = wsdlCommands
            };
                
            // "Device Settings" is passed as the task's label along with the reserved task id.
            await _tcpSendDataService.ScheduleWsdlCommandTask(request, "Device Settings", task.Id);
        }
        
        private async Task<List<string>> DownloadWsdlRequestBodyAsync(ReservedTask task)
        {
            string downloadUrl = GetDownloadUrl(task);
            
            // A null or empty URL, which is what a missing device-setting section yields, is
            // rejected before downloading.
            if (string.IsNullOrEmpty(downloadUrl))
            {
                throw new Exception("Download url must not be empty");
            }
            
            var wsdlCommands = new List<string>();
            
            // The downloaded stream is disposed when this block exits, after every entry has been
            // read.
            using (Stream stream = await _gatewayService.DownloadFileWithAuth(downloadUrl))
            {
                var zip = new ZipArchive(stream, ZipArchiveMode.Read);
                
                // An archive with no entries is rejected, so an empty command list is never
                // scheduled.
                if (zip.Entries.Count == 0)
                {
                    throw new Exception("Zip archieve doesn't have files");
                }
                
                // Entries are read in archive order; for example, an archive with two files yields
                // a list of two strings in that order.
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    using (Stream zipFileStream = entry.Open())
                    using (var reader = new StreamReader(zipFileStream))
                    {
                        // StreamReader decodes as UTF-8 unless a byte order mark indicates another
                        // encoding.
                        var wsdlCommandText = await reader.ReadToEndAsync();
                        wsdlCommands.Add(wsdlCommandText);
                    }
                }
            }
            
            return wsdlCommands;
        }

        private string GetDownloadUrl(ReservedTask task)
        {
            return task.Request?.ReservedTaskOperation?.DeviceSetting?.DownloadUrl;
        }
    }
}
