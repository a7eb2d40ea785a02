/*
 * Thin switch for anonymous analytics sending: enabling and disabling add or remove the recurring
 * send job, and the state is whether that job is recorded.
 */
using System;
using OBROVIK.Analytics.DataSender.Scheduler.Abstract;
using OBROVIK.Analytics.DataSender.Service.Abstract;

namespace OBROVIK.Analytics.DataSender.Service
{
    public class DataSenderService : IDataSenderService
    {
        private IDataSenderScheduler _dataSenderScheduler;

        public DataSenderService(IDataSenderScheduler dataSenderScheduler)
        {
            if (dataSenderScheduler == null)
            {
                throw new ArgumentNullException(nameof(dataSenderScheduler));
            }
            _dataSenderScheduler = dataSenderScheduler;
        }

        public void DisableAnonymousDataSend()
        {
            // The scheduler logs its errors instead of throwing, so this returns normally even if
            // the job was not removed.
            _dataSenderScheduler.DisableSenderJobs();
        }
        public void EnableAnonymousDataSend()
        {
            _dataSenderScheduler.EnableSenderJobs();
        }

        public bool IsAnonymousDataSendEnabled()
        {
            return _dataSenderScheduler.AreJobsEnabled();
        }
    }
}
