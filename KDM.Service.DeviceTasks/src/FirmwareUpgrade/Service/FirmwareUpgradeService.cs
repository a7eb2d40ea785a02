using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using KDM.Service.FirmwareUpgrade.Service.Abstract;
using KDM.Service.TCPSendData.Service;
using OBROVIK.Utility.FileStorage;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;

namespace KDM.Service.FirmwareUpgrade.Service
{
    /// <summary>Sends the files of a firmware package, as downloaded into the file storage (their file ids are kept per
    /// package file), to each device's raw print port.</summary>
    [ImplementationOf(typeof(IFirmwareUpgradeService))]
    public class FirmwareUpgradeService : IFirmwareUpgradeService
    {
        public async Task ScheduleReservedTaskFirmwareUpgrade(string[] deviceIds, FirmwarePackage package, string reservedTaskId)
        {
            var dataAccess = IoC.Instance().Get<IReservedTaskDataAccess>();
            var files = new List<byte[]>();
            foreach (FirmwareDataInformation data in GetFiles(package))
            {
                var file = await IoC.Instance().Get<IFileStorage>().RetrieveFile(dataAccess.GetFileIdByPackage(GetFileKey(package, data)));
                files.Add(((MemoryStream)file.FileStream).ToArray());
            }
            await ReservedTaskDevices.RunAsync(deviceIds, reservedTaskId, async device =>
            {
                foreach (byte[] file in files)
                {
                    await TcpSendDataService.SendToPrintPortAsync(device, file);
                }
            });
        }

        public static IEnumerable<FirmwareDataInformation> GetFiles(FirmwarePackage package)
        {
            return (package.DownloadInformation ?? new List<FirmwareDownloadInformation>()).SelectMany(d => d.DataInformation ?? new List<FirmwareDataInformation>());
        }

        /// <summary>Key of one file of a package in the reserved tasks' package files.</summary>
        public static string GetFileKey(FirmwarePackage package, FirmwareDataInformation data)
        {
            return package.PackageId + "/" + data.Filename;
        }
    }
}
