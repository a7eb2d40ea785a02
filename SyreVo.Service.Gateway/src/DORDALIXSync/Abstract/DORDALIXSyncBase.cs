/*
 * Keeps one clustered scheduled job per job type in step with a settings model stored as JSON in
 * the gateway properties. Sync(model) loads the stored model and compares it through the
 * subclass's IsModelSame. Only when no model is stored or it differs does it unschedule the job id
 * recorded for the job type, then schedule a new job from the subclass's arguments and schedule,
 * record its id, and replace the stored JSON. Services are resolved from the IoC container on
 * first use.
 */
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using Newtonsoft.Json;
using System;

namespace SyreVo.Service.Gateway.DORDALIXSync.Abstract
{
    /// <summary>
    /// Base class for keeping repeat service schedule synchronized from database with running jobs
    /// </summary>
    public abstract class DORDALIXSyncBase<TQuartzJob, TModel> : IRemoteServiceSync<TModel>
        where TQuartzJob : IClusteredJob, new()
    {
        /// <summary>
        /// Lazy wrappers delay the container lookup until a property below is first read.
        /// </summary>
        protected readonly Lazy<IClusteredScheduler> _lazyScheduler = IoC.Instance().GetLazy<IClusteredScheduler>();
        protected readonly Lazy<IGatewayDataAccess> _lazyDataAccess = IoC.Instance().GetLazy<IGatewayDataAccess>();
        protected readonly Lazy<IGatewayService> _lazyService = IoC.Instance().GetLazy<IGatewayService>();

        protected IClusteredScheduler _clusteredScheduler { get { return _lazyScheduler.Value; } }
        protected IGatewayDataAccess _dataAccess { get { return _lazyDataAccess.Value; } }
        protected IGatewayService _service { get { return _lazyService.Value; } }

        protected abstract JobType JobType { get; }
        protected abstract AgentProperty AgentProperty { get; }

        protected abstract bool IsModelSame(TModel existed, TModel model);
        protected abstract JobArguments CreateJobArgs(TModel model);
        protected abstract JobSchedule CreateJobSchedule(TModel model);

        public void Sync(TModel model)
        {
            // An unchanged model leaves the running job and stored JSON untouched, so repeated
            // calls are cheap.
            bool isCreateJobNeeded = IsCreateJobNeeded(model);
            if (isCreateJobNeeded)
            {
                RemoveOldJob();
                CreateJob(model);

                // The stored JSON is replaced only after scheduling returns; if scheduling throws,
                // the old JSON remains and the next Sync with this model tries again.
                _dataAccess.DeleteGatewayProperty(AgentProperty.ToString());
                _dataAccess.CreateAgentProperties(AgentProperty.ToString(), JsonConvert.SerializeObject(model));
            }
        }

        public virtual void Sync() { }

        public void RemoveOldJob()
        {
            var jobId = _dataAccess.DeletGWJobByJobType(JobType);

            // An empty id means no job is recorded for this type, so nothing is unscheduled.
            if (!string.IsNullOrEmpty(jobId))
            {
                _clusteredScheduler.UnscheduleJob<TQuartzJob>(jobId);
            }
        }

        protected void CreateJob(TModel model)
        {
            JobArguments jobArgs = CreateJobArgs(model);
            JobSchedule jobSchedule = CreateJobSchedule(model);
            var jobId = _clusteredScheduler.ScheduleJob<TQuartzJob>(jobArgs, jobSchedule);

            _dataAccess.CreateGWJobs(JobType, jobId);
        }

        protected TModel GetModel()
        {
            var jsonObj = _dataAccess.GetGatewayPropertiesJson(AgentProperty.ToString());

            // Missing JSON yields default, which is null for reference-type models and makes
            // IsCreateJobNeeded return true.
            if (string.IsNullOrEmpty(jsonObj))
            {
                return default(TModel);
            }

            TModel model = JsonConvert.DeserializeObject<TModel>(jsonObj);

            return model;
        }

        protected bool IsCreateJobNeeded(TModel model)
        {
            TModel existed = GetModel();

            if (existed == null)
            {
                return true;
            }

            return !IsModelSame(existed, model);
        }

        protected TimeSpan ToTimeSpan(string time)
        {
            // Expects "hours:minutes", so " 08:30 " gives 8 h 30 min with seconds fixed at zero.
            // Parts after the minutes are ignored, and text without a colon fails at tmp[1].
            var tmp = time.Trim().Split(':');
            return new TimeSpan(Convert.ToInt32(tmp[0]), Convert.ToInt32(tmp[1]), 0);
        }
    }
}
