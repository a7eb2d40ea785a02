/*
 * Passes each call straight to the injected data processor scheduler, adding no logic of its own.
 */
using System.Net.Security;
using OBROVIK.Analytics.DataProcessor.Scheduler.Abstract;
using OBROVIK.Analytics.DataProcessor.Service.Abstract;

namespace OBROVIK.Analytics.DataProcessor.Service
{
    public class DataProcessorService : IDataProcessorService
    {
        private IDataProcessorScheduler _scheduler;
        public DataProcessorService(IDataProcessorScheduler scheduler)
        {
            // Not null-checked; a null scheduler surfaces only as a NullReferenceException on the
            // first call.
            _scheduler = scheduler;
        }
        
        public bool AreProcessingJobsEnabled()
        {
            return _scheduler.AreProcessorJobsEnabled();
        }

        public void DisabledProcessingJobs()
        {
            _scheduler.DisableDataProcessorJobs();
        }

        public void EnableProcessingJobs()
        {
            _scheduler.EnableDataProcessorJobs();
        }
    }
}
