/*
 * Carries only the status that an operation ended with.
 */
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.Utility.DomainModel.TaskManager
{
    public class OperationResult
    {
        public OperationStatus Status { get; set; }
    }
}
