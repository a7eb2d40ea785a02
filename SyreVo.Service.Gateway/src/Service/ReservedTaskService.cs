/*
 * Keeps a reserved sync job's scheduled state in line with a stored enabled flag.
 * ApplyConfiguration saves a new configuration and starts or stops the job immediately, but only
 * when its IsEnabled value differs from the stored one. EnsureThatConfigurationApplied re-applies
 * the stored configuration with an optional start offset. Both paths use one helper that starts
 * the job when enabled and stops it otherwise.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.ReservedTasks;
using System;

namespace SyreVo.Service.Gateway.Service
{
    internal class ReservedTaskService : IReservedTaskService
    {
        private readonly IReservedTaskScheduler scheduler;
        private readonly IReservedTaskConfiguratonDataAccess dataAccess;
        private readonly ILogger<ReservedTaskService> logger;

        public ReservedTaskService(IReservedTaskScheduler scheduler, IReservedTaskConfiguratonDataAccess dataAccess,
            ILogger<ReservedTaskService> logger)
        {
            this.scheduler = scheduler;
            this.dataAccess = dataAccess;
            this.logger = logger;
        }

        public ReservedTaskConfiguration GetCurrnetConfiguration()
        {
            return dataAccess.GetConfiguration();
        }

        /// <summary>
        /// Only IsEnabled is compared, so a new configuration that differs in any other way is
        /// neither saved nor applied.
        /// </summary>
        public void ApplyConfiguration(ReservedTaskConfiguration newConfig)
        {
            var current = GetCurrnetConfiguration();
            if (current.IsEnabled != newConfig.IsEnabled)
            {
                dataAccess.SaveConfiguration(newConfig);
                // The configuration is saved before scheduling, so it stays saved even if
                // scheduling fails.
                EnsureThatConfigurationAppliedImpl(offset: TimeSpan.Zero, configuration: newConfig);
            }
        }

        public void EnsureThatConfigurationApplied(TimeSpan? offset = null)
        {
            var currentConfig = GetCurrnetConfiguration();
            // A null offset means the job is started with no delay.
            var offsetSafe = offset ?? TimeSpan.Zero;
            EnsureThatConfigurationAppliedImpl(offset: offsetSafe, configuration: currentConfig);
        }

        private void EnsureThatConfigurationAppliedImpl(TimeSpan offset, ReservedTaskConfiguration configuration)
        {
            try
            {
                if (configuration.IsEnabled)
                {
                    scheduler.StartReservedSyncJob(offset);
                }
                else
                {
                    scheduler.StopReservedSyncJob();
                }
            }
            catch (InvalidOperationException ex)
            {
                logger.SecureLogError(ex, $"Error occured during scheduling reserved sync job");
            }
           
        }
    }
}
