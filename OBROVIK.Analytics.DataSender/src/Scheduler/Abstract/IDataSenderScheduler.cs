/*
 * Declares switching sender jobs off and on, and asking whether they are enabled.
 */
namespace OBROVIK.Analytics.DataSender.Scheduler.Abstract
{
    public interface IDataSenderScheduler
    {
        void DisableSenderJobs();
        void EnableSenderJobs();
        bool AreJobsEnabled();
    }
}
