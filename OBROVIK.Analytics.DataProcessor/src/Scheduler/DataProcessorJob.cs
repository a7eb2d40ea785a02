/*
 * Quartz job run for one data model type: it reads the type from the job data, collects records
 * since an hour before that type's stored timestamp, converts each through the factory's
 * processor, inserts every resulting storage model, and then advances the stored timestamp. Any
 * failure is logged and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OBROVIK.Analytics.DataCollector.Abstract;
using OBROVIK.Analytics.DataModel;
using OBROVIK.Analytics.DataProcessor.Processors.Abstract;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Analytics.Model;
using OBROVIK.DataAccess.Data.Common.Model;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment;
using Quartz;

namespace OBROVIK.Analytics.DataProcessor.Scheduler
{
    public class DataProcessorJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.DataProcessorScheduler;

        public async Task Execute(IJobExecutionContext context)
        {
            var logger = IoC.Instance().Get<ILogger<DataProcessorJob>>();
            var analyticsDataAccess = IoC.Instance().Get<IAnalyticsDataAccess>();
            var commonDataAccess = IoC.Instance().Get<ICommonDataAccess>();
            try
            {
                DataModelType modelType = DataModelType.Undefined;
                // The value comes from the key that EnableDataProcessorJobs sets; a missing key
                // makes ToString throw, which the outer catch logs.
                if (!Enum.TryParse(context.JobDetail.JobDataMap.Get(DataProcessorSchedulerConstants.DataProcessingType)
                    .ToString(), out modelType))
                {
                    throw new ArgumentNullException("dataProcessingType is invalid");
                }

                // Holds the last processing time recorded for this model type; its Timestamp must
                // have a value for the next step.
                var qjob = commonDataAccess.GetSystemLevelQuartzJob(DataProcessorSchedulerConstants.ToQuartzJobType[modelType]);
                var factory = IoC.Instance().Get<IDataProcessorFactory>();
                var collector = IoC.Instance().Get<IDataProcessCollector>();
                var dataProcessingInfo = collector.GetDataCollectionModels(
                    new List<DataModelType> { modelType }, qjob.Timestamp.Value.Subtract(new TimeSpan(1, 0, 0)));

                var dataProcessorModel = factory.GetProcessor(new List<DataModelType> { modelType });
                var dataStorageModels = new List<DataStorageModel>();
                foreach (var collectorModel in dataProcessingInfo.CollectedInformation)
                {
                    foreach (var model in dataProcessorModel.ConvertToDataStorageModel(collectorModel))
                    {
                        var dataInfo = new CreateAnalyticStorageModel()
                        {
                            DataModelJson = model.DataModelJson,
                            DataModelType = collectorModel._dataModelType
                        };
                        analyticsDataAccess.InsertDataStorageModel(dataInfo);
                    }

                    // Advanced after each record's rows are inserted, so if no records are
                    // collected the timestamp stays unchanged.
                    commonDataAccess.UpdateSystemLevelQuartzJobTimestamp(DateTime.UtcNow,DataProcessorSchedulerConstants.ToQuartzJobType[collectorModel._dataModelType]);
                }
            }
            catch (Exception e)
            {
                // Only the message is logged and the task completes normally, so Quartz does not
                // see the run as failed.
                logger.LogError($"DataProcessorJob: Execute(): Exception: {e.Message}");
            }
        }
    }
}
