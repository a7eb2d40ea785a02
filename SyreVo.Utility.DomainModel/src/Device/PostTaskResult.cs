/*
 * Result of one task operation on a device: the device id, its OperationType, its OperationStatus
 * and an OperationStatusInfo.
 */
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace SyreVo.Utility.DomainModel.Device {
    public class PostTaskResult {
        public string DeviceId { get; set; }

        public OperationType OperationType { get; set; }

        public OperationStatus OperationStatus { get; set; }

        public OperationStatusInfo OperationStatusInfo {
            get;
            set;
        }
    }
}
