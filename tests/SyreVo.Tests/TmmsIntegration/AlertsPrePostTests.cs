/*
 * Checks, against the Firebird gateway database, that posting alerts for a device returns the skip
 * status while its last successful post is newer than its stored alerts, and goes further once a
 * new alert is merged. The test first makes sure the DeviceAlerts table has its code_decoded
 * column. It then registers the data access and gateway services and builds the IoC container
 * before any service is created. Next it seeds one device and one agent, posts, merges one polled
 * alert through the device worker, and posts again. The status codes of the two posts carry the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FirebirdSql.Data.FirebirdClient;
using KDM.Worker.Device.Services;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Device;
using OBROVIK.Utility.DomainModel.Device.Alerts;
using OBROVIK.Utility.DomainModel.Device.Alerts.Enum;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.DeviceRegistration;
using SyreVo.DataAccess.Data.Gateway;
using SyreVo.Service.Gateway.Service;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Tests.MasterModules;
using SyreVo.Worker.EvriZa.Services;
using Xunit;

namespace SyreVo.Tests.TmmsIntegration
{
    /// <summary>
    /// SyreVo.Worker.EvriZa's alert posting skips a device whose alerts did not change since the last successful post; an alert polled
    /// after it (stored through the KDM device worker) makes the post go on to the registration check.
    /// </summary>
    [Collection("Database")]
    public class AlertsPrePostTests
    {
        [Fact]
        public async Task AlertsArePostedOnlyWhenAnAlertChangedSinceTheLastPost()
        {
            var services = new ServiceCollection();
            string db = GwDb.Prepare(services);
            // Reads the Firebird system table RDB$RELATION_FIELDS; a count of zero means the
            // existing database has no code_decoded column, so it is dropped and prepared again.
            if (Convert.ToInt32(GwDb.Scalar(db, "SELECT COUNT(*) FROM RDB$RELATION_FIELDS WHERE RDB$RELATION_NAME='DeviceAlerts' AND RDB$FIELD_NAME='code_decoded'")) == 0)
            {
                // Pooled connections left from Prepare and the query above would keep the database
                // open, and the drop would fail while they exist.
                FbConnection.ClearAllPools();
                FbConnection.DropDatabase(db);
                // A fresh collection keeps the registrations of the first Prepare from being added
                // twice.
                services = new ServiceCollection();
                db = GwDb.Prepare(services);
            }
            services.AddSingleton<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess, OBROVIK.DataAccess.Data.Device.DeviceDataAccess>();
            services.AddSingleton<IDeviceAlertDataAccess, DeviceAlertDataAccess>();
            services.AddSingleton<IGatewayDataAccess, GatewayDataAccess>();
            services.AddSingleton<IDeviceRegistrationDataAccess, DeviceRegistrationDataAccess>();
            services.AddOptions();
            services.AddSingleton<IAgentInformationManager, AgentInformationManager>();
            services.AddSingleton<IGatewayService, GatewayService>();
            ActivationTmmsIntegration.InitializeInternal(services);
            // Built after every registration, including those added by InitializeInternal;
            // anything registered after this line would not be in the container.
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));

            const string deviceId = "tmms-alert-test";
            GwDb.Scalar(db, "DELETE FROM \"DeviceAlerts\" WHERE \"device_id\"=@id", ("id", deviceId));
            GwDb.Scalar(db, "DELETE FROM \"Device\" WHERE \"device_id\"=@id", ("id", deviceId));
            GwDb.Scalar(db, "DELETE FROM \"DeviceBaseInfo\" WHERE \"device_id\"=@id", ("id", deviceId));
            // A successful post (result 1) one minute ago, with no alerts stored yet, is the state
            // in which the next post is skipped.
            GwDb.Scalar(db, "INSERT INTO \"DeviceBaseInfo\"(\"device_id\",\"ip_address\",\"post_alerts_result\",\"post_alerts_result_time\") VALUES(@id,'127.0.0.11',1,@t)",
                ("id", deviceId), ("t", DateTime.Now.AddMinutes(-1)));
            GwDb.Scalar(db, "INSERT INTO \"Device\"(\"device_id\") VALUES(@id)", ("id", deviceId));

            GwDb.Scalar(db, "DELETE FROM \"Gateway\"");
            // The agent row that the TMMS integration service reads; the Gateway table is emptied
            // first so this is the only one.
            new GatewayDataAccess().CreateAgent(new CreateGateway { AgentId = "tmms-agent", AccessCode = "AC-LOCAL", DeviceRestURL = "http://127.0.0.1:18081", RefreshToken = "none", AccessToken = "none" });

            var tmms = new TmmsIntegrationServiceFactory().CreateTmmsIntegrationService();
            Assert.Equal(OperationStatusInfo.SuccessPrePostAlertsStatus, await tmms.PostAlertsAsync(deviceId, null));

            var polled = new DeviceAlertsInfo { Alerts = new List<CurrentDeviceAlert> { new CurrentDeviceAlert { Code = (AlertCode)807, Location = 1, ReceiveTime = DateTime.Now } } };
            // The alert's ReceiveTime is now, later than the seeded post time; added holds the
            // alerts the merge found new, which must be exactly this one.
            new KDM.Worker.Device.Services.DeviceWorkerService().MergeAndUpdateDeviceAlerts(deviceId, polled, DeviceStatus.Ready, out var added, out _);
            Assert.Single(added);

            // the alert changed: no skip any more; the device has no group here, so the post stops at the local registration check
            Assert.Equal(OperationStatusInfo.DeviceNotRegisteredUnderCurrentAgent, await tmms.PostAlertsAsync(deviceId, null));
            // Removes the agent so later tests in the Database collection start without it.
            GwDb.Scalar(db, "DELETE FROM \"Gateway\"");
        }
    }
}
