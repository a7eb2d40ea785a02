/*
 * Starts the master as a child dotnet process in a temporary directory with a minimal
 * configuration and no database. It then polls the HTTP API document until the service-registry
 * path appears in it, and kills the child and deletes the directory in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace SyreVo.Tests.Start
{
    public class MasterStartTests
    {
        [Fact]
        public void Master_StartsWithoutDatabase_AndItsSwaggerDocumentListsTheRegistryController()
        {
            string root = Directory.CreateTempSubdirectory("syrevo-master-").FullName;
            Directory.CreateDirectory(Path.Combine(root, "conf"));
            // Binding port 0 lets the system pick a free port, which is read and then released for
            // the master to listen on.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            File.WriteAllText(Path.Combine(root, "conf", "appsettings.json"),
                "{\"FeatureSet\":\"P5\",\"Processes\":{\"master\":{\"Host\":\"127.0.0.1\",\"Port\":" + port + ",\"Modules\":[\"OBROVIK.Utility.Communication\"]}}}");
            // DatabaseType None is what lets the master start with no database.
            File.WriteAllText(Path.Combine(root, "conf", "DatabaseConfiguration.json"), "{\"DatabaseType\":\"None\"}");

            // The working directory is the temporary root, where the conf files were written.
            var startInfo = new ProcessStartInfo("dotnet") { WorkingDirectory = root, RedirectStandardOutput = true, UseShellExecute = false };
            startInfo.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "SyreVo.Main.Master.dll"));
            using Process master = Process.Start(startInfo);
            // Output is redirected and drained by an empty handler so that a full pipe cannot
            // stall the child.
            master.OutputDataReceived += (s, e) => { };
            master.BeginOutputReadLine();
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
                string document = null;
                // Up to 180 tries, each with a 5 s client timeout and a 500 ms pause after a
                // failure; the loop ends early if the master exits.
                for (int i = 0; i < 180 && document == null && !master.HasExited; i++)
                {
                    // .Result wraps connection errors and timeouts in AggregateException, so only
                    // that type is caught.
                    try { document = client.GetStringAsync($"http://127.0.0.1:{port}/apidocs/v1.0/ndmapi.json").Result; }
                    catch (AggregateException) { Thread.Sleep(500); }
                }

                Assert.NotNull(document);
                Assert.Contains("/service-registry/services", document);
            }
            finally
            {
                // true kills the whole process tree.
                master.Kill(true);
                master.WaitForExit();
                Directory.Delete(root, true);
            }
        }
    }
}
