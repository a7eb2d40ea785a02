/*
 * Operation outcome with many spellings per value: Success and its aliases are 2, Failure and its
 * aliases 3, then AuthenticationFailed 4, Skipped 5, Cancelled 6 and _UNSUPPORTED 7. Nothing is 0,
 * so a default value has no name.
 */
namespace OBROVIK.Utility.DomainModel.TaskManager.Enum
{
    public enum OperationStatus
    {
        Success = 2,
        Successfull = 2,
        SUCCESSFUL = 2,
        Completed = 2,
        OperationStatusCompleted = 2,
        _COMPLETED = 2,
        Failure = 3,
        Failed = 3,
        FAILED = 3,
        OperationStatusFailed = 3,
        AuthenticationFailed = 4,
        Skipped = 5,
        Cancelled = 6,
        _UNSUPPORTED = 7
    }
}
