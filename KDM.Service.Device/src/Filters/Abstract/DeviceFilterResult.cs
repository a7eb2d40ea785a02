/*
 * Outcome of checking one device for an operation: whether it passed, and the reason given with
 * that result.
 */
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Worker.Base.Models;

namespace KDM.Service.Device.Filters.Abstract
{
    public class DeviceFilterResult
    {
        public OperationExecutionStatus Status { get; set; }

        public OperationStatusInfo StatusInfo { get; set; }
    }
}
