using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging.Abstractions;
using SyreVo.Recovery.AutoUpdateService.Controllers;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using Xunit;

namespace SyreVo.Tests.AutoUpdate
{
    /// <summary>
    /// SyreVo.Recovery.AutoUpdateService POST auto-update/settings refuses a check time that is not HH:mm before anything is posted or stored
    /// (no service is needed for that path).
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
    }
}
