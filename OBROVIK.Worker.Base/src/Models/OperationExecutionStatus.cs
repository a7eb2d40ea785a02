/*
 * Two values under many names: every name in the first group is 0 and means success, every other
 * is 1; TaskManagerService compares only with ExecutedSuccessfuly, so anything non-zero is a
 * failure.
 */
namespace OBROVIK.Worker.Base.Models
{
    public enum OperationExecutionStatus
    {
        ExecutedSuccessfuly = 0,
        Success = ExecutedSuccessfuly,
        Successful = ExecutedSuccessfuly,
        Completed = ExecutedSuccessfuly,
        COMPLETED = ExecutedSuccessfuly,
        CompletedSuccessfully = ExecutedSuccessfuly,
        StoppedOrSuspendedWithErrors = 1,
        Failed = StoppedOrSuspendedWithErrors,
        FAILED = StoppedOrSuspendedWithErrors,
        CompletedFailed = StoppedOrSuspendedWithErrors,
        CompletedWithError = StoppedOrSuspendedWithErrors,
        CompletedWithErrors = StoppedOrSuspendedWithErrors
    }
}
