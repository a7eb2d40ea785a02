/*
 * Pulls reserved tasks from the reserved-task client and reconciles them with the gateway's stored
 * copies. Tasks not yet stored are saved and scheduled. Changed tasks are unscheduled, saved and
 * rescheduled, and equal ones are left alone. Dependencies are resolved once in the constructor,
 * and Execute wraps the whole pull-and-reconcile pass in a loop of at most three attempts spaced
 * 30 seconds apart.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Helpers;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using Quartz;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs
{
    public class ReservedTaskSyncJob : IClusteredJob
    {

        /// <summary>
        /// Source of the pulled task list on each attempt.
        /// </summary>
        private readonly IReservedTaskClient reservedTaskClient;
        /// <summary>
        /// Gateway store that is read by task id and written for new or changed tasks.
        /// </summary>
        private readonly IReservedTaskDataAccess dataAccess;
        private readonly IReservedTaskConfiguratonDataAccess configuration;
        /// <summary>
        /// Decides whether a pulled task differs from its stored copy; inequality is what triggers
        /// rescheduling.
        /// </summary>
        private readonly IEqualityComparer<ReservedTask> taskComparer;
        /// <summary>
        /// Adds or removes the schedule for one task at a time.
        /// </summary>
        private readonly IReservedTaskScheduler scheduler;

        private readonly ILogger<ReservedTaskSyncJob> logger;

        /// <summary>
        /// Resolves every service from the IoC container once per job instance; only the equality
        /// comparer is constructed directly.
        /// </summary>
        public ReservedTaskSyncJob()
        {
            IDependencyInjection resolver = IoC.Instance();

            this.reservedTaskClient = resolver.GetRequiredService<IReservedTaskClient>();
            this.dataAccess = resolver.GetRequiredService<IReservedTaskDataAccess>();
            this.configuration = resolver.GetRequiredService<IReservedTaskConfiguratonDataAccess>();

            this.taskComparer = new ReservedTaskEqualityComparer();
            this.scheduler = resolver.GetRequiredService<IReservedTaskScheduler>();
            this.logger = resolver.GetRequiredService<ILogger<ReservedTaskSyncJob>>();
        }

        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.ReservedTaskScheduler;

        public async Task Execute(IJobExecutionContext context)
        {
            var attempt = 0;
            var attemptInterval = TimeSpan.FromSeconds(30);

            // Trace: attempt 0 fails, its error is logged as attempt 0, then a 30 s wait and
            // attempt becomes 1. The same happens for 1 and 2; after the third failure and its
            // wait, attempt reaches 3 and the loop ends. The worst case is about 90 s spent in
            // delays.
            while (attempt < 3)
            {
                try
                {
                    // pull tasks from tms and enlist them
                    var pullTasks = await reservedTaskClient.PullReservedTasks();
                    // This informational entry goes through SecureLogError; the json-hidden format
                    // is handed to the secure logger for the whole pulled object.
                    logger.SecureLogError($"No error. Processing reserved tasks: {pullTasks:json-hidden}");
                    
                    // Only tasks in the pulled list are visited; stored tasks missing from it are
                    // neither unscheduled nor deleted here.
                    foreach (var pullTask in pullTasks.ReservedTasks)
                    {
                        // A null result means the gateway has no task with this id.
                        var taskInGateway = dataAccess.GetReservedTaskById(pullTask.Id);

                        // task not found in gw: insert new task
                        if (taskInGateway == null)
                        {
                            logger.SecureLogError($"No error. New reserved task found (Id = {pullTask.Id})");
                            dataAccess.SaveOrUpdateReservedTask(pullTask);
                            this.scheduler.ScheduleTask(pullTask);
                        }
                        // task found in gw: check if item needs rescheduling
                        else if (!taskComparer.Equals(pullTask, taskInGateway))
                        {
                            this.scheduler.UnscheduleTask(taskInGateway);
                            dataAccess.SaveOrUpdateReservedTask(pullTask);
                            this.scheduler.ScheduleTask(pullTask);
                        }
                        // everything else no need to process
                    }

                    // A pass with no exception leaves the loop at once and skips the delay.
                    break;
                }
                catch(Exception e)
                {
                    // The exception is logged with the zero-based attempt number and swallowed;
                    // the whole pull and reconcile pass then runs again from the start.
                    SecureLoggerExtension.SecureLogError(logger, e, $"Unexpected error occured, attempt: {attempt}");
                }

                // delay
                await Task.Delay(attemptInterval);
                // Incremented only after the delay, so even the last failed attempt waits 30 s
                // before the job returns without rethrowing.
                attempt++;
            }
        }
    }
}
