/*
 * Describes a task's target for display in a task list: display type, target text, device IP and
 * serial number.
 */
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.Utility.DomainModel.TaskManager
{
    public class TargetTypeInfo
    {
        public TargetDisplayType TargetDisplayType { get; set; }

        public string TargetInfo { get; set; }

        public string DeviceIp { get; set; }

        public string SerialNumber { get; set; }
    }
}
