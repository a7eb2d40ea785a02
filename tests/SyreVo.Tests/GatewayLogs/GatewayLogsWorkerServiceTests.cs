/*
 * Writes a uniquely named file into log/ under the working directory, asks the gateway log service
 * for its agent-log zip and reads the file's text back from the entry of the same bare name; the
 * file is deleted whether or not the check passes.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using OBROVIK.Utility.DomainModel.Application;
using SyreVo.Worker.GatewayLogs.Services;
using Xunit;

namespace SyreVo.Tests.GatewayLogs
{
    /// <summary>SyreVo.Worker.GatewayLogs: the gateway's log files (log/ beside the working directory) are found and packed into the agent-log zip.</summary>
    public class GatewayLogsWorkerServiceTests
    {
        [Fact]
        public void RecentLogFileIsFoundAndZipped()
        {
            // A fresh GUID in the name keeps this file apart from real logs and from files left by
            // earlier runs.
            string name = "gatewaylogs-test-" + Guid.NewGuid().ToString("N") + ".log";
            string path = Path.Combine(Directory.GetCurrentDirectory(), "log", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "device 1 polled");
            try
            {
                var service = new GatewayLogsWorkerService(NullLogger<GatewayLogsWorkerService>.Instance, null, Options.Create(new AppSettings()));

                // Entries are keyed by bare file name, so GetEntry(name) returns null, and Open
                // then throws, if the file was not picked up.
                using (MemoryStream zip = service.GetAgentLogZipStream(CultureInfo.InvariantCulture))
                using (var archive = new ZipArchive(zip))
                using (var reader = new StreamReader(archive.GetEntry(name).Open()))
                {
                    Assert.Equal("device 1 polled", reader.ReadToEnd());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
