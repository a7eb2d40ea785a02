/*
 * Service-level contract to enable, disable and query the processing jobs.
 */
namespace OBROVIK.Analytics.DataProcessor.Service.Abstract
{
    public interface IDataProcessorService
    {
        void EnableProcessingJobs();

        void DisabledProcessingJobs();

        bool AreProcessingJobsEnabled();
    }
}
