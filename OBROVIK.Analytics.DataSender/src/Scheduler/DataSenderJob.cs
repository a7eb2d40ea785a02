/*
 * Quartz job that sends stored, unsent analytics records through the sender picked by the affinity
 * mask in its job data. It resolves its dependencies from the IoC container at run time. A record
 * is marked sent when it is delivered, unsupported, or already carries the sender's bit; a record
 * whose send fails stays unmarked for a later run.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OBROVIK.Analytics.DataModel;
using OBROVIK.Analytics.DataSender.Senders;
using OBROVIK.Analytics.DataSender.Senders.Abstract;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using Quartz;

namespace OBROVIK.Analytics.DataSender.Scheduler
{
    public class DataSenderJob : IClusteredJob, IJob
    {
        public ClusteredSchedulerType Scheduler
        {
            get
            {
                return ClusteredSchedulerType.SystemLevel;
            }
        }

        public async Task Execute(IJobExecutionContext context)
        {
            var logger = IoC.Instance().Get<ILogger<DataSenderJob>>();

            try
            {
                // IoC will be used in the quartz engine as modification of JobFactory requires changes in many places
                var mask = (long)context.JobDetail.JobDataMap.Get(DataSenderSchedulerConstants.SenderAffinityMask);
                // The job data value must unbox to long; if it does not, the exception goes to the
                // catch below and nothing is sent this run.
                var affinityMask = (SenderAffinityMask)mask;

                var factory = IoC.Instance().Get<IDataSenderFactory>();
                // Throws when identity data is missing or the mask selects no sender, which ends
                // the run through the catch.
                var sender = factory.CreateDataSender(affinityMask);

                var dataAccess = IoC.Instance().Get<IAnalyticsDataAccess>();

                var models = dataAccess.GetAllUnsentModels((long)affinityMask);

                foreach (var item in models)
                {
                    // SendData sets the bit only on this copy; the stored record changes only
                    // through MarkStorageModelAsSent.
                    var model = new DataModel.DataStorageModel
                    {
                        CurrentAffinityMask = item.CurrentAffinityMask,
                        DataModelJson = item.DataModelJson,
                        DataModelType = item.DataModelType,
                        DataTimestamp = item.DataTimestamp
                    };

                    // Unsupported types are marked so GetAllUnsentModels stops returning them on
                    // every run.
                    if (!sender.IsDataSupported(model.DataModelType))
                    {
                        dataAccess.MarkStorageModelAsSent((long)sender.AffinityMask, item.StorageModelId);
                        continue;
                    }

                    if (sender.IsDataSent(model))
                    {
                        dataAccess.MarkStorageModelAsSent((long)sender.AffinityMask, item.StorageModelId);
                        continue;
                    }

                    var result = await sender.SendData(model);
                    if (result == DataSentResult.SuccessfullySent || result == DataSentResult.DataIsNotSupported)
                    {
                        dataAccess.MarkStorageModelAsSent((long)sender.AffinityMask, item.StorageModelId);
                    }
                    else
                    {
                        // Left unmarked, so the record is fetched and retried on the next run.
                        logger.LogDebug($"DataSenderJob:Execute() failed to send data to server. [{affinityMask}]");
                    }
                }
            }
            catch (Exception e)
            {
                // An exception at any item ends the loop; records marked before it stay marked.
                logger.LogError($"DataSenderJob:Execute(): Exception Message: {e.Message}");
                logger.LogError($"DataSenderJob:Execute(): Exception Stack Trace: {e.StackTrace}");
                logger.LogError($"DataSenderJob:Execute(): Exception Inner Exception: {e.InnerException}");
            }
        }
    }
}
