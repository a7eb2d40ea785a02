/*
 * Loads SyreVo.Service.DerbyReader by name through reflection and reads the old Java gateway
 * settings from the repository's stubs/javagw/TMMSDB folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

namespace SyreVo.Tests.DerbyReader
{
    public class DerbyReaderTests
    {
        [Fact]
        public void GetJavaGWSettings_LoadedByName_ReturnsTheOldGatewaySettings()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the build output folder to the repository root that holds
            // stubs/javagw.
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "javagw")))
                dir = dir.Parent;
            string tmmsDb = Path.Combine(dir.FullName, "stubs", "javagw", "TMMSDB");

            // as SyreVo.Service.Gateway's JavaGwService.ReadJavaGwSettings calls it
            var method = Assembly.Load("SyreVo.Service.DerbyReader").GetType("SyreVo.Service.DerbyReader.DerbyReader").GetMethod("GetJavaGWSettings");
            // The call is invoked with a null target, so GetJavaGWSettings must be static; its
            // result is a string-to-string map.
            var settings = (Dictionary<string, string>)method.Invoke(null, new object[] { tmmsDb });

            Assert.Equal(11, settings.Count);
            Assert.Equal("http://127.0.0.1:18081", settings["URL"]);
            Assert.Equal("JAVAGW01", settings["ACCESSCODE"]);
            Assert.Equal("javagw-agent-0001", settings["AGENTID"]);
            Assert.Equal("OFF", settings["GWOFFLINEMODE"]);
            // An unset proxy host comes back as an empty string, not as a missing key.
            Assert.Equal("", settings["PROXYHOSTNAME"]);
            // The TMMSDB folder is expected to hold javagw.settings after the read.
            Assert.True(File.Exists(Path.Combine(tmmsDb, "javagw.settings")));
        }
    }
}
