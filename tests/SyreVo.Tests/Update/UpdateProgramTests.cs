/*
 * Exercises the Update program end to end. The constructor prepares gwdb, starts the Python
 * DORDALIX server on a free local port, gets a refresh token from it and stores it in a Gateway
 * row, then lays out lib/ and conf/ in a temporary install. Each test registers one package with
 * the server through ServePackage, runs the program with RunUpdate, and checks its exit code along
 * with the files it left and the requests the server recorded. The expected exit codes are 0 after
 * an install, 1 when nothing newer is offered or auto-upgrade is off, and 10 when the package
 * needs a newer service. Dispose stops the server and removes the rows and folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Extensions.DependencyInjection;
using SyreVo.Tests.MasterModules;
using Xunit;

namespace SyreVo.Tests.Update
{
    /// <summary>
    /// Runs the Update program (SyreVo.Main.Update) in a temporary install (lib/ as working directory, conf/ from the repository)
    /// against the DORDALIX stand-in and gwdb (scripts/firebird.sh); packages are built by
    /// stubs/dordalix/make_package.sh (7za: scripts/p7zip.sh).
    /// </summary>
    [Collection("Database")]
    public class UpdateProgramTests : IDisposable
    {
        /// <summary>
        /// Shared by all tests; found by walking up from the test output folder to the one holding
        /// SyreVo.slnx.
        /// </summary>
        private static readonly string Repo = FindRepo();
        private readonly string _root = Directory.CreateTempSubdirectory("update").FullName;
        private readonly Process _stub;
        private readonly string _url;
        private readonly HttpClient _http = new HttpClient();
        private readonly string _connectionString;

        public UpdateProgramTests()
        {
            // Only the connection string is kept; the service collection is not used further.
            _connectionString = GwDb.Prepare(new ServiceCollection());

            // Port 0 lets the operating system pick a free port; the listener is stopped at once
            // so the server can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _url = "http://127.0.0.1:" + port;
            var info = new ProcessStartInfo("python3") { RedirectStandardOutput = true };
            foreach (var arg in new[] { Path.Combine(Repo, "stubs/dordalix/dordalix_stub.py"), "--port", port.ToString(), "--access-code", "AC-UPDATE" })
                info.ArgumentList.Add(arg);
            _stub = Process.Start(info);
            // The first line the server writes is awaited before any request is sent to it.
            _stub.StandardOutput.ReadLine();

            var token = _http.PostAsync(_url + "/api/auth/token", new StringContent(
                "<request><client-id>update-test-agent</client-id><grant-type>code</grant-type><code>AC-UPDATE</code></request>")).Result;
            // The token response is XML; its refresh-token element goes into the Gateway row
            // below.
            string refreshToken = XDocument.Parse(token.Content.ReadAsStringAsync().Result).Root.Element("refresh-token").Value;
            Sql("DELETE FROM \"Gateway\"");
            // Without this row no auto-upgrade setting is stored; the auto-upgrade test inserts
            // its own.
            Sql("DELETE FROM \"GatewayProperties\" WHERE \"ID\" = 'AutoUpgradeSetting'");
            Sql("INSERT INTO \"Gateway\"(\"gateway_agent_id\",\"device_rest_url\",\"access_code\",\"access_token\",\"refresh_token\",\"registration_time\",\"restart_time\") " +
                "VALUES('update-test-agent', @url, 'AC-UPDATE', '-', @refresh, CURRENT_TIMESTAMP, CURRENT_TIMESTAMP)", ("url", _url), ("refresh", refreshToken));

            Directory.CreateDirectory(Path.Combine(_root, "lib"));
            Directory.CreateDirectory(Path.Combine(_root, "conf"));
            // Only these two configuration files are copied; PackageManifest.json carries the
            // replicaVersion that a successful install rewrites.
            foreach (var name in new[] { "PackageManifest.json", "DatabaseConfiguration.json" })
                File.Copy(Path.Combine(Repo, "conf", name), Path.Combine(_root, "conf", name));
        }

        public void Dispose()
        {
            _stub.Kill();
            _stub.WaitForExit();
            Sql("DELETE FROM \"Gateway\" WHERE \"gateway_agent_id\" = 'update-test-agent'");
            Sql("DELETE FROM \"GatewayProperties\" WHERE \"ID\" = 'AutoUpgradeSetting'");
            Directory.Delete(_root, true);
        }

        [Fact]
        public void NewerPackageIsInstalled()
        {
            ServePackage("2.0.0.0");

            Assert.Equal(0, RunUpdate());

            Assert.True(File.Exists(Path.Combine(_root, "libReplica", "payload.txt")));
            Assert.Contains("\"replicaVersion\": \"2.0.0.0\"", File.ReadAllText(Path.Combine(_root, "conf", "PackageManifest.json")));
            // The download folder is gone after a successful install.
            Assert.False(Directory.Exists(Path.Combine(_root, "updates")));
        }

        [Fact]
        public void NoNewerPackageExitsOneWithoutDownload()
        {
            ServePackage("1.0.0.0");

            Assert.Equal(1, RunUpdate());

            // The server's log of received requests under /api/packages/ is empty, so no package
            // was fetched.
            Assert.Equal("[]", _http.GetStringAsync(_url + "/_stub/received?path=/api/packages/").Result.Trim());
            Assert.False(Directory.Exists(Path.Combine(_root, "libReplica")));
        }

        [Fact]
        public void NewerServiceVersionExitsTenWithoutCopying()
        {
            ServePackage("2.0.0.0", serviceVersion: "2.0.0.0");

            Assert.Equal(10, RunUpdate());

            Assert.False(Directory.Exists(Path.Combine(_root, "libReplica")));
            // A newer service version leaves the pending manifest in conf/ instead of copying
            // files into libReplica.
            Assert.True(File.Exists(Path.Combine(_root, "conf", "PackageManifest_PendingUpdates.json")));
        }

        [Fact]
        public void AutoUpgradeOffExitsOneWithoutAskingDordalix()
        {
            ServePackage("2.0.0.0");
            Sql("INSERT INTO \"GatewayProperties\"(\"ID\",\"value\") VALUES('AutoUpgradeSetting', '{\"AutoUpgrade\":0,\"TimeSettingType\":0,\"CheckTime\":\"00:00\"}')");

            Assert.Equal(1, RunUpdate());

            // With AutoUpgrade 0 the program makes no request under /api/ at all, not even for a
            // token.
            Assert.Equal("[]", _http.GetStringAsync(_url + "/_stub/received?path=/api/").Result.Trim());
        }

        private void ServePackage(string version, string serviceVersion = "1.0.0.0")
        {
            string build = Path.Combine(_root, "build");
            Directory.CreateDirectory(build);
            // The payload's text is the version, so the installed file shows which package was
            // copied.
            File.WriteAllText(Path.Combine(build, "payload.txt"), version);
            string package = Path.Combine(_root, "gw_package.zip");
            var info = new ProcessStartInfo("sh") { RedirectStandardOutput = true };
            foreach (var arg in new[] { Path.Combine(Repo, "stubs/dordalix/make_package.sh"), package, version, build })
                info.ArgumentList.Add(arg);
            // Passed to make_package.sh through the environment; only the exit-10 test raises it
            // to 2.0.0.0.
            info.Environment["SERVICE_VERSION"] = serviceVersion;
            using (var make = Process.Start(info))
            {
                make.StandardOutput.ReadToEnd();
                make.WaitForExit();
                Assert.Equal(0, make.ExitCode);
            }
            // Registers the built zip with the server as a netgateway_agent package of this
            // version.
            _http.PostAsync($"{_url}/_stub/packages?type=netgateway_agent&version={version}&path={Uri.EscapeDataString(package)}", null).Result.EnsureSuccessStatusCode();
            // Clears the server's received-request log, so the assertions see only requests made
            // by the Update run.
            _http.DeleteAsync(_url + "/_stub/received").Result.EnsureSuccessStatusCode();
        }

        private int RunUpdate()
        {
            // lib/ is the working directory; the folders the tests check (conf, libReplica,
            // updates) sit beside it under the root.
            var info = new ProcessStartInfo("dotnet") { WorkingDirectory = Path.Combine(_root, "lib"), RedirectStandardOutput = true };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "SyreVo.Main.Update.dll"));
            using var process = Process.Start(info);
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return process.ExitCode;
        }

        /// <summary>
        /// Opens a new connection for each statement; parameter values are passed as strings.
        /// </summary>
        private void Sql(string sql, params (string Name, string Value)[] parameters)
        {
            using var connection = new FbConnection(_connectionString);
            connection.Open();
            using var command = new FbCommand(sql, connection);
            foreach (var (name, value) in parameters)
                command.Parameters.AddWithValue(name, value);
            command.ExecuteNonQuery();
        }

        private static string FindRepo()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "SyreVo.slnx")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }
}
