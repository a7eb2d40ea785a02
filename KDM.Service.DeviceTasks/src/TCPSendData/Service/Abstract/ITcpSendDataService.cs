using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.TcpSendData;

namespace KDM.Service.TCPSendData.Service.Abstract
{
    /// <summary>Sends data to devices over TCP: a stored file to the print port, WSDL commands to the SOAP port (SyreVo.Service.Gateway reserved tasks).</summary>
    public interface ITcpSendDataService
    {
        Task SchedulePrintingTask(PrintRequest request, string reservedTaskId);

        Task ScheduleWsdlCommandTask(WsdlSendDataRequest request, string taskName, string reservedTaskId);
    }
}
