using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Gateway.Activation;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs;
using SyreVo.Tests.MasterModules;
using Xunit;

namespace SyreVo.Tests.GatewayLogs
{
    /// <summary>033's agent and audit log submission jobs: 042 finds and zips the logs and 037 uploads them to the DORDALIX stand-in.</summary>
    [Collection("Database")]
    public class LogSubmissionJobsTests
    {
        [Fact]
        public async Task AgentAndAuditLogsReachDordalix()
        {
            var services = new ServiceCollection();
            string connectionString = GwDb.Prepare(services);
            GatewayServiceActivator.RegisterServices(services);
            foreach (Type type in new[] { typeof(OBROVIK.DataAccess.Data.Device.DeviceDataAccess), typeof(OBROVIK.Utility.Resources.ResourceManager) }.SelectMany(t => t.Assembly.GetTypes()))
            {
                var implementationOf = (ImplementationOfAttribute)Attribute.GetCustomAttribute(type, typeof(ImplementationOfAttribute));
                if (implementationOf != null && !services.Any(s => s.ServiceType == implementationOf.ServiceType))
                    services.AddSingleton(implementationOf.ServiceType, type);
            }
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs/dordalix/dordalix_stub.py")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            var info = new ProcessStartInfo("python3") { RedirectStandardOutput = true };
            foreach (string arg in new[] { Path.Combine(root, "stubs/dordalix/dordalix_stub.py"), "--port", url.Split(':')[2], "--access-code", "AC-LOGS" })
                info.ArgumentList.Add(arg);
            using Process stub = Process.Start(info);
            stub.StandardOutput.ReadLine();
            using var http = new HttpClient();
            string logFile = Path.Combine(Directory.GetCurrentDirectory(), "log", "logs-submission-test.log");
            try
            {
                var tokens = XDocument.Parse(await (await http.PostAsync(url + "/api/auth/token", new StringContent(
                    "<request><client-id>logs-test-agent</client-id><grant-type>code</grant-type><code>AC-LOGS</code></request>"))).Content.ReadAsStringAsync()).Root;
                var register = new HttpRequestMessage(HttpMethod.Post, url + "/api/agents") { Content = new StringContent("<request><agent><agent_id>logs-test-agent</agent_id></agent></request>") };
                register.Headers.TryAddWithoutValidation("Authorization", $"TmmsAuth access-token=\"{tokens.Element("access-token").Value}\"");
                (await http.SendAsync(register)).EnsureSuccessStatusCode();
                GwDb.Scalar(connectionString, "DELETE FROM \"Gateway\"");
                GwDb.Scalar(connectionString, "INSERT INTO \"Gateway\"(\"gateway_agent_id\",\"device_rest_url\",\"access_code\",\"access_token\",\"refresh_token\",\"registration_time\",\"restart_time\") " +
                    "VALUES('logs-test-agent', @url, 'AC-LOGS', '-', @refresh, CURRENT_TIMESTAMP, CURRENT_TIMESTAMP)", ("url", url), ("refresh", tokens.Element("refresh-token").Value));
                Directory.CreateDirectory(Path.GetDirectoryName(logFile));
                File.WriteAllText(logFile, "device 1 polled");

                await new AgentLogSubmissionJob().Execute(null);
                await new AuditLogSubmissionJob().Execute(null);

                var uploads = JArray.Parse(await http.GetStringAsync(url + "/_stub/received?path=/api/agents/logs-test-agent/logs/&method=POST"))
                    .Where(r => (int)r["status"] == 200).ToDictionary(r => ((string)r["path"]).Split('/').Last(), r => r["files"].Single()["zip_entries"].ToObject<string[]>());
                Assert.Contains("logs-submission-test.log", uploads["agent_log"]);
                Assert.Contains("devicelog.csv", uploads["agent_log"]);
                Assert.Equal(new[] { "AuditLog.csv" }, uploads["audit_log"]);
            }
            finally
            {
                stub.Kill();
                File.Delete(logFile);
                GwDb.Scalar(connectionString, "DELETE FROM \"Gateway\" WHERE \"gateway_agent_id\" = 'logs-test-agent'");
            }
        }
    }
}
