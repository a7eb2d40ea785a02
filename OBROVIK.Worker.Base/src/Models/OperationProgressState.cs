/*
 * Five progress stages numbered 0 to 4, each reachable by several names; names sharing a value
 * compare equal, so a switch can use only one of them per value.
 */
namespace OBROVIK.Worker.Base.Models
{
    public enum OperationProgressState
    {
        ANY_STARTED = 0,
        Starting = ANY_STARTED,
        Initializing = ANY_STARTED,
        ANY_STAGE1_COMPLETED = 1,
        Processing = ANY_STAGE1_COMPLETED,
        IPAddressWithConnection = ANY_STAGE1_COMPLETED,
        ImportantDownload = 2,
        important = ImportantDownload,
        Streaming = ImportantDownload,
        ANY_STAGE3_COMPLETED = 3,
        Replying = ANY_STAGE3_COMPLETED,
        Finishing = ANY_STAGE3_COMPLETED,
        ANY_COMPLETED = 4,
        Complete = ANY_COMPLETED,
        Completed = ANY_COMPLETED
    }
}
