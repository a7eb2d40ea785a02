/*
 * Task state with aliases: InProgress 1, ENDED/Finished/TaskFinished 2, Failure/TaskFailed 3,
 * SUCCESSFUL 5, PartiallyCompleted 7, and no member at 0.
 */
namespace OBROVIK.Utility.DomainModel.TaskManager.Enum
{
    public enum Status
    {
        InProgress = 1,
        ENDED = 2,
        Finished = 2,
        TaskFinished = 2,
        Failure = 3,
        TaskFailed = 3,
        SUCCESSFUL = 5,
        PartiallyCompleted = 7
    }
}
