/*
 * Sends a reserved task's payload to each device through ReservedTaskDevices: either a stored file
 * as raw bytes over TCP, or WSDL command strings as HTTP POSTs to the SOAP port. An exception in
 * the per-device action fails only that device, and the loop goes on. FirmwareUpgradeService also
 * uses SendToPrintPortAsync, once for each package file.
 */
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Soap;
using KDM.Service.TCPSendData.Service.Abstract;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.TcpSendData;
using OBROVIK.Utility.FileStorage;
using OBROVIK.Utility.FileStorage.Models;
using OBROVIK.Utility.Ioc;

namespace KDM.Service.TCPSendData.Service
{
    /// <summary>Sends a stored file to each device's raw print port (DeviceConnectionParams.TcpPort), and WSDL command
    /// bodies to each device's SOAP port.</summary>
    [ImplementationOf(typeof(ITcpSendDataService))]
    public class TcpSendDataService : ITcpSendDataService
    {
        private static readonly HttpClient SoapClient = new HttpClient(new HttpClientHandler
        {
            // printers answer with their own self-signed certificate
            ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator
        });

        public async Task SchedulePrintingTask(PrintRequest request, string reservedTaskId)
        {
            FileDescriptor file = await IoC.Instance().Get<IFileStorage>().RetrieveFile(request.FileId);
            // The file is read into memory once, before the loop, so every device gets the same
            // bytes. If FileStream is not a MemoryStream, the cast throws outside RunAsync, and no
            // device status is recorded.
            byte[] data = ((MemoryStream)file.FileStream).ToArray();
            await ReservedTaskDevices.RunAsync(request.DeviceIds.ToArray(), reservedTaskId, device => SendToPrintPortAsync(device, data));
        }

        public Task ScheduleWsdlCommandTask(WsdlSendDataRequest request, string taskName, string reservedTaskId)
        {
            return ReservedTaskDevices.RunAsync(request.DevicesId, reservedTaskId, async device =>
            {
                SoapParams soap = new AdaptorParams(device).AdaptorSoapParams;
                // Commands are sent in order. The first non-success response throws from
                // EnsureSuccessStatusCode, which skips the remaining commands and fails the
                // device.
                foreach (string command in request.WsdlCommands)
                {
                    var response = await SoapClient.PostAsync($"{(soap.IsUseSSL ? "https" : "http")}://{device.IpAddress}:{soap.SoapPort}/",
                        new StringContent(command, Encoding.UTF8, "text/xml"));
                    response.EnsureSuccessStatusCode();
                }
            });
        }

        internal static async Task SendToPrintPortAsync(DeviceAdaptorParams device, byte[] data)
        {
            // Each call opens its own connection and closes it when the client is disposed after
            // the write.
            using (var client = new TcpClient())
            {
                await client.ConnectAsync(device.IpAddress, new AdaptorParams(device).AdaptorTcpParams.Port);
                await client.GetStream().WriteAsync(data, 0, data.Length);
            }
        }
    }
}
