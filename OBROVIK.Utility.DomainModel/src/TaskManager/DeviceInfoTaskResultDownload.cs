/*
 * One device's row in a downloadable task result: its address, serial number, model and host name,
 * the operation type and status with extra status info, and a raw result string in jsonResult.
 * OperationStatus has no 0 member, so an unset Status holds a value with no name.
 */
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.Utility.DomainModel.TaskManager
{
    public class DeviceInfoTaskResultDownload
    {
        public string IPAddress { get; set; }

        public string SerialNumber { get; set; }

        public string ModelName { get; set; }

        public string HostName { get; set; }

        public OperationStatus Status { get; set; }

        public OperationType OperationType { get; set; }

        public OperationStatusInfo StatusInfo { get; set; }

        public string jsonResult { get; set; }
    }
}
