using System;
using System.IO;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging.Abstractions;
using SyreVo.Recovery.AutoUpdate.Package.Extractor;
using SyreVo.Recovery.AutoUpdateService.Controllers;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using Xunit;

namespace SyreVo.Tests.AutoUpdate
{
    /// <summary>
    /// SyreVo.Recovery.AutoUpdateService POST auto-update/settings refuses a check time that is not HH:mm before anything is posted or stored
    /// (no service is needed for that path); the package extractor (7za: scripts/p7zip.sh) refuses a package it cannot unpack.
    /// </summary>
    public class AutoUpdateControllerTests
    {
        [Theory]
        [InlineData("25:00")]
        [InlineData("7.30")]
        [InlineData("noon")]
        [InlineData(null)]
        public void PostSettingsRefusesATimeInAWrongFormat(string checkTime)
        {
            var controller = new AutoUpdateController(NullLogger<AutoUpdateController>.Instance, null);

            var result = controller.PostAutoUpdateSettings(new AutoUpdateSettingRequest
            {
                AutoUpgrade = OnOffType.On,
                TimeSettingType = UpgradeTimeSettingType.UserSetTime,
                CheckTime = checkTime
            }).Result;

            Assert.Equal("check time must be HH:mm", Assert.IsType<BadRequestObjectResult>(result).Value);
        }

        [Fact]
        public void CorruptPackageIsNotReportedAsExtracted()
        {
            string folder = Directory.CreateTempSubdirectory("autoupdate").FullName;
            string package = Path.Combine(folder, "package.7z");
            File.WriteAllText(package, "not an archive");

            Assert.Throws<Exception>(() => new PackageExtractor(NullLogger<PackageExtractor>.Instance).ExtractPackage(package, Path.Combine(folder, "package")));
            Directory.Delete(folder, true);
        }
    }
}
