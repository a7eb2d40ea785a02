/*
 * Wires the auto-update service into the host: InitializeInternal registers the gateway services
 * and the auto-update components as singletons, and ActivateInternal starts three fire-and-forget
 * tasks. After a 10-second wait, one task registers the service in the service registry under
 * "auto-update". After 15 seconds, the other two make sure the DORDALIX sync job and the
 * auto-update job exist, each only when no matching system-level Quartz job row is stored. Nothing
 * awaits these tasks, the last two have no order between them, and an exception in any of them is
 * written to the console and the logger rather than rethrown.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SyreVo.Recovery.AutoUpdate.Scheduler.Abstract;
using SyreVo.Recovery.AutoUpdate.Scheduler;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Common;
using OBROVIK.Utility.Common.Email.Abstract;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Gateway.Activation;
using SyreVo.Recovery.AutoUpdate.Package.Extractor.Abstract;
using SyreVo.Recovery.AutoUpdate.Package.Extractor;
using SyreVo.Recovery.AutoUpdate.Package.Storage.Abstract;
using SyreVo.Recovery.AutoUpdate.Package.Storage;
using SyreVo.Recovery.AutoUpdate.Package.Manifest.Abstract;
using SyreVo.Recovery.AutoUpdate.Package.Manifest;
using SyreVo.Recovery.AutoUpdate.Package.Provider.Abstract;
using SyreVo.Recovery.AutoUpdate.Package.Provider;
using SyreVo.Recovery.AutoUpdate.Application.Abstract;
using SyreVo.Recovery.AutoUpdate.Application;
using SyreVo.Recovery.AutoUpdate.Backup;
using SyreVo.Recovery.AutoUpdate.Backup.Abstract;
using SyreVo.Recovery.AutoUpdate.Updater.Abstract;
using SyreVo.Recovery.AutoUpdate.Updater;
using SyreVo.Recovery.AutoUpdateService.Services.Abstr;
using OBROVIK.Utility.Common.Email;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.AuditLogCore.Abstract;
using OBROVIK.Utility.AuditLogCore;
using OBROVIK.DataAccess.Data.AuditLog;
using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
using OBROVIK.Utility.AuditLogCore.Factory;
using OBROVIK.DataAccess.Data.Common.Model;

namespace SyreVo.Recovery.AutoUpdateService.Activation
{
    public class AutoUpdateServiceActivator : ServiceActivator
    {
        public override Feature ServiceFeature
        {
            get => Feature.AutoUpdateService;
        }

        /// <summary>
        /// Returns at once, because the three tasks below are discarded with _ and activation does
        /// not wait for their outcome.
        /// </summary>
        protected override void ActivateInternal(IDependencyInjection dependencyContainer)
        {
            _ = System.Threading.Tasks.Task.Run(() =>
            {
                // The 10-second sleep blocks a pool thread before registering, and this wait is
                // the only thing that delays the registry call after activation.
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(10));
                try
                {
                    Console.WriteLine("attempt register autoupdate service");

                    this.RegisterService("auto-update", ServiceName.AutoUpdateService);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Unable to register auto-update service in service registry. {0}", e.ToString());

                    // if fail, there is not much we can do anyway
                    var logger = IoC.Instance().Get<Microsoft.Extensions.Logging.ILogger>();
                    // Resolving the logger may give null, in which case the null-conditional call
                    // skips logging and the console line is the only record.
                    logger?.LogWarning("Unable to register auto-update service in service registry. {0}", e.ToString());
                }
            });

            _ = System.Threading.Tasks.Task.Run(() =>
            {
                // This uses the same 15-second delay as the auto-update task below, so the two
                // scheduling tasks may run in either order.
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(15));
                try
                {
                    var service = IoC.Instance().Get<IAutoUpdateService>();
                    // Creates the sync job only when no AutoUpdateKFSsync row is stored, so
                    // repeated activations do not add a second job.
                    service.ScheduleDORDALIXSyncJob();
                }
                catch (Exception e)
                {
                    Console.WriteLine("Unable to schedule DORDALIX sync job. {0}", e.ToString());

                    // if fail, there is not much we can do anyway
                    var logger = IoC.Instance().Get<Microsoft.Extensions.Logging.ILogger>();
                    logger?.LogWarning("Unable to schedule DORDALIX sync job. {0}", e.ToString());
                }
            });


            //start up jobs, schedule the default auto update job if none exists yet
            _ = System.Threading.Tasks.Task.Run(() =>
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(15));
                try
                {
                    AutoUpgradeSetting setting = new AutoUpgradeSetting();
                    setting.AutoUpgrade = OnOffType.On;
                    setting.CheckTime = "{00:00}";
                    setting.TimeSettingType = UpgradeTimeSettingType.DeviceRegTime;

                    // A stored AutoUpdateJob row means a job was already scheduled, either by an
                    // earlier run or by a settings post, and the branch below then leaves it
                    // untouched.
                    var job = IoC.Instance().Get<ICommonDataAccess>().GetSystemLevelQuartzJob(SystemLevelQuartzJobType.AutoUpdateJob);
                    var service = IoC.Instance().Get<IAutoUpdateService>();
                    setting = service.GetAutoupdateInfo(); // the stored setting (default On): a restart keeps a disabled auto-update off

                    bool autoJobExists = false;
                    if (job != null) autoJobExists = true;

                    //if there is no job, schedule one
                    if (!autoJobExists)
                    {                        
                        //schedule jobs
                        service.ScheduleAutoupdateJob(setting);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Unable to schedule auto update job. {0}", e.ToString());

                    // if fail, there is not much we can do anyway
                    var logger = IoC.Instance().Get<Microsoft.Extensions.Logging.ILogger>();
                    logger?.LogWarning("Unable to schedule auto update job. {0}", e.ToString());
                }
            });
        }

        /// <summary>
        /// Every registration here is a singleton, so each interface resolves to one shared
        /// instance for the container's lifetime; the gateway services are registered first.
        /// </summary>
        protected override void InitializeInternal(IServiceCollection services)
        {

            //gateway service activation
            GatewayServiceActivator.RegisterServices(services);

            //autoupdate service dependency injection items
            services.AddSingleton<IAutoUpdateScheduler, AutoUpdateScheduler>();

            services.AddSingleton<IPackageExtractor, PackageExtractor>();
            services.AddSingleton<IPackageStorage, PackageStorage>();
            services.AddSingleton<IPackageManifestParser, PackageManifestParser>();
            // Resolving IAutoUpdatePackageProvider or IAppUpdater from this container gives these
            // specific classes.
            services.AddSingleton<IAutoUpdatePackageProvider, AutoUpdateDordalixPackageProvider>();
            services.AddSingleton<IBackupManager, BackupManager>();
            services.AddSingleton<IApplicationManager, ApplicationManager>();
            services.AddSingleton<IAppUpdater, ReplicaUpdater>();

            services.AddSingleton<IAutoUpdateService, AutoUpdateService>();
            services.AddSingleton<ICommonDataAccess, CommonDataAccess>();
            services.AddSingleton<IEmailSender, EmailSender>();
            services.AddSingleton<IAuditEmailSender, AuditEmailSender>();
            services.AddSingleton<IAuditLogDataAccess, AuditLogDataAccess>();
            services.AddSingleton<IAuditLogManager, AuditLogManager>();
        }

        /// <summary>
        /// Nothing is stopped here, since the startup tasks take no cancellation token and finish
        /// on their own.
        /// </summary>
        protected override void ShutdownInternal()
        {
        }
    }
}
