/*
 * Names the job data key that carries the sender affinity mask.
 */
namespace OBROVIK.Analytics.DataSender.Scheduler
{
    internal class DataSenderSchedulerConstants
    {
        public const string SenderAffinityMask = "senderAffinityMask";
    }
}
