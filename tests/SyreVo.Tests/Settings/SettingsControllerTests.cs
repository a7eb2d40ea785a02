/*
 * Tests SettingsController over a real SettingsService and data access on gwdb. Each call builds a
 * new controller whose HttpContext carries a principal named by the given login, so user settings
 * are read and saved under that name, and one login's save leaving another's value alone shows the
 * storage is per user. The second test round-trips the device connection mode, a null AsManage
 * included.
 */
using System.Security.Claims;
using System.Threading.Tasks;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using OBROVIK.DataAccess.Data.System;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Settings;
using SyreVo.Service.Settings.Controllers;
using SyreVo.Service.Settings.Services;
using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;
using SyreVo.Utility.DomainModel.Settings;
using SyreVo.Tests.MasterModules;
using Xunit;

namespace SyreVo.Tests.Settings
{
    /// <summary>
    /// SyreVo.Service.Settings's settings controller over gwdb (scripts/firebird.sh): the signed-in user's settings and the connection mode.
    /// </summary>
    [Collection("Database")]
    public class SettingsControllerTests
    {
        /// <summary>
        /// Builds a fresh container on GwDb, lets a caller add registrations before the provider is
        /// built, installs it as the global IoC and returns the connection string; with register
        /// null only what GwDb.Prepare adds is present.
        /// </summary>
        internal static string UseGwdb(System.Action<IServiceCollection> register = null)
        {
            var services = new ServiceCollection();
            string connectionString = GwDb.Prepare(services);
            register?.Invoke(services);
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));
            return connectionString;
        }

        /// <summary>
        /// A null login gives an identity with no name claim and no authentication type, so the
        /// request is unauthenticated. A new controller and service on every call means each read
        /// comes from the database, not from state left in an object.
        /// </summary>
        private static SettingsController Controller(string login)
        {
            var identity = login == null ? new ClaimsIdentity() : new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, login) }, "test");
            var controller = new SettingsController(new SettingsService(new SettingsDataAccess(), new SystemConfigurationDataAccess()), NullLogger<SettingsController>.Instance);
            controller.ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext { User = new ClaimsPrincipal(identity) } };
            return controller;
        }

        [Fact]
        public async Task UserSettingsAreKeptPerUserAndZeroDevicesPerPageIsRefused()
        {
            using (var connection = new FbConnection(UseGwdb()))
            {
                connection.Open();
                // UPDATE OR INSERT matching on login sets both users back to 25 on every run
                // without adding duplicates.
                new FbCommand("UPDATE OR INSERT INTO \"User\"(\"login\",\"devices_per_page\") VALUES('settings-test-a',25) MATCHING(\"login\")", connection).ExecuteNonQuery();
                new FbCommand("UPDATE OR INSERT INTO \"User\"(\"login\",\"devices_per_page\") VALUES('settings-test-b',25) MATCHING(\"login\")", connection).ExecuteNonQuery();
            }

            Assert.IsType<OkResult>(await Controller("settings-test-a").SaveUserSettings(new UserSettingsRequest { DevicesPerPage = 70 }));
            // Zero is refused, and the 70 read back below shows the refused save changed nothing.
            Assert.IsType<BadRequestObjectResult>(await Controller("settings-test-a").SaveUserSettings(new UserSettingsRequest { DevicesPerPage = 0 }));

            var a = (UserSettingsResponse)((ObjectResult)await Controller("settings-test-a").GetUserSettings()).Value;
            var b = (UserSettingsResponse)((ObjectResult)await Controller("settings-test-b").GetUserSettings()).Value;
            Assert.Equal(70, a.DevicesPerPage);
            // b keeps its 25, so a's save touched only a's row.
            Assert.Equal(25, b.DevicesPerPage);
        }

        [Fact]
        public async Task ConnectionModeSetByPostComesBackByGet()
        {
            UseGwdb();
            // Runs without a signed-in user.
            var controller = Controller(null);

            Assert.IsType<OkResult>(await controller.SetRegistrationSetting(new DeviceConnectionModeSettings { AsDordalixDevice = true, AsManage = false }));
            var first = (DeviceConnectionModeSettings)((ObjectResult)await controller.GetRegistrationSetting()).Value;
            // The second set's result is not checked; only the value read back is.
            await controller.SetRegistrationSetting(new DeviceConnectionModeSettings { AsDordalixDevice = false, AsManage = null });
            var second = (DeviceConnectionModeSettings)((ObjectResult)await controller.GetRegistrationSetting()).Value;

            Assert.True(first.AsDordalixDevice);
            Assert.False(first.AsManage);
            Assert.False(second.AsDordalixDevice);
            // AsManage comes back null rather than false, so null is stored apart from false.
            Assert.Null(second.AsManage);
        }
    }
}
