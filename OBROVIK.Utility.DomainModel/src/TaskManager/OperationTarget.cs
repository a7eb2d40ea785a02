/*
 * One target an operation runs on: an identifier string and its TargetType.
 */
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.Utility.DomainModel.TaskManager
{
    public class OperationTarget
    {
        public string Target { get; set; }

        public TargetType TargetType { get; set; }
    }
}
