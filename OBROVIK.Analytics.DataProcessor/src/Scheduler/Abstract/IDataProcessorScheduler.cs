/*
 * Contract for checking, turning on and turning off the data processing jobs.
 */
namespace OBROVIK.Analytics.DataProcessor.Scheduler.Abstract
{
    public interface IDataProcessorScheduler
    {
        bool AreProcessorJobsEnabled();
        void EnableDataProcessorJobs();
        void DisableDataProcessorJobs();
    }
}
