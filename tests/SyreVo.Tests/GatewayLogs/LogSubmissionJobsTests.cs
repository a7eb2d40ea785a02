/*
 * Runs the agent-log and audit-log submission jobs against the DORDALIX stub and checks what they
 * uploaded, then checks that syncing a new reporting time replaces the stored agent-log setting.
 * The first test registers the agent with the stub, seeds one log file, runs both jobs and reads
 * the stub's record of POSTs it received. Both tests clean up the file, the gateway row or the
 * property and job they leave behind.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs;
using SyreVo.Service.Gateway.DORDALIXSync.Synchronizer;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Tests.Gateway;
using SyreVo.Tests.MasterModules;
using Xunit;

namespace SyreVo.Tests.GatewayLogs
{
    /// <summary>SyreVo.Service.Gateway's agent and audit log submission jobs: SyreVo.Worker.GatewayLogs finds and zips the logs and SyreVo.Utility.Communication uploads them to the DORDALIX stand-in.</summary>
    [Collection("Database")]
    public class LogSubmissionJobsTests
    {
        [Fact]
        public async Task AgentAndAuditLogsReachDordalix()
        {
            // The returned connection string is the one the cleanup DELETE in the finally block
            // runs against.
            string connectionString = DordalixStandIn.PrepareServices(null);
            using var stub = await DordalixStandIn.StartAsync(connectionString, "logs-test-agent", "AC-LOGS");
            string url = stub.Url;
            using var http = new HttpClient();
            string logFile = Path.Combine(Directory.GetCurrentDirectory(), "log", "logs-submission-test.log");
            try
            {
                // Registers the agent the stub was started for, sending its access token in the
                // TmmsAuth scheme, so the later uploads are made under
                // /api/agents/logs-test-agent/.
                var register = new HttpRequestMessage(HttpMethod.Post, url + "/api/agents") { Content = new StringContent("<request><agent><agent_id>logs-test-agent</agent_id></agent></request>") };
                register.Headers.TryAddWithoutValidation("Authorization", $"TmmsAuth access-token=\"{stub.AccessToken}\"");
                (await http.SendAsync(register)).EnsureSuccessStatusCode();
                Directory.CreateDirectory(Path.GetDirectoryName(logFile));
                File.WriteAllText(logFile, "device 1 polled");

                // Both jobs run with a null execution context.
                await new AgentLogSubmissionJob().Execute(null);
                await new AuditLogSubmissionJob().Execute(null);

                // Only uploads the stub answered with 200 are kept, keyed by the last path segment
                // (agent_log or audit_log), each mapped to the entry names of its single file's
                // zip; ToDictionary throws if the same kind succeeded twice.
                var uploads = JArray.Parse(await http.GetStringAsync(url + "/_stub/received?path=/api/agents/logs-test-agent/logs/&method=POST"))
                    .Where(r => (int)r["status"] == 200).ToDictionary(r => ((string)r["path"]).Split('/').Last(), r => r["files"].Single()["zip_entries"].ToObject<string[]>());
                Assert.Contains("logs-submission-test.log", uploads["agent_log"]);
                // The test writes no devicelog.csv, so this entry comes from the agent-log job
                // itself.
                Assert.Contains("devicelog.csv", uploads["agent_log"]);
                // The audit zip must hold exactly this one entry and nothing else.
                Assert.Equal(new[] { "AuditLog.csv" }, uploads["audit_log"]);
            }
            finally
            {
                File.Delete(logFile);
                GwDb.Scalar(connectionString, "DELETE FROM \"Gateway\" WHERE \"gateway_agent_id\" = 'logs-test-agent'");
            }
        }

        [Fact]
        public void ChangedReportingTimeReschedulesTheAgentLogJob()
        {
            // PrepareServices takes extra registrations; here ClusteredScheduler is added as the
            // IClusteredScheduler.
            DordalixStandIn.PrepareServices(services => services.AddSingleton<IClusteredScheduler, ClusteredScheduler>());
            var dataAccess = IoC.Instance().Get<IGatewayDataAccess>();
            var synchronizer = new AgentLogSubmissionSynchronizer();
            try
            {
                // Two syncs in a row: the second, with a different time, has to replace what the
                // first stored.
                synchronizer.Sync(new LogSubmission { ReportingTime = "01:00" });
                synchronizer.Sync(new LogSubmission { ReportingTime = "02:30" });

                // The property is stored as JSON, so the check is only that its text contains the
                // new time.
                Assert.Contains("02:30", dataAccess.GetGatewayPropertiesJson(AgentProperty.agentLogSubmissionSetting.ToString()));
            }
            finally
            {
                // Removing both the job and the property lets a later run start with no saved
                // setting.
                synchronizer.RemoveOldJob();
                dataAccess.DeleteGatewayProperty(AgentProperty.agentLogSubmissionSetting.ToString());
            }
        }
    }
}
