using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.Utility.Ioc;
using SyreVo.AccessDevice.Competitor;
using Xunit;

namespace SyreVo.Tests.Device
{
    // Needs the printer stand-ins (stubs/printers/start.sh). In the "Database" collection only because it sets the static IoC.
    [Collection("Database")]
    public class CompetitorDeviceControllerTests
    {
        private static IDeviceController Printer(string ip)
        {
            var services = new ServiceCollection();
            services.AddLogging();
            services.AddSingleton<IDeviceControllerFactory, DeviceControllerFactory>();
            // This replaces the process-wide IoC on every call, which is why the class sits in the
            // Database collection and never runs beside other IoC users.
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));
            // Brand and model are both given as GENERIC, and the test name expects such brands to
            // be served by the MPS controller.
            return DeviceController.GetController("GENERIC", new AdaptorParams(ip), "GENERIC");
        }

        private static async Task<object> Read(IDeviceController controller, int propID)
        {
            // GetPropertyAsync returns object, so the cast fails if another result type comes
            // back.
            var result = (RequestResult)await controller.GetPropertyAsync(propID);
            Assert.True(result.IsSuccess(), result.ErrorMessage);
            return result.getValue();
        }

        [Fact]
        public async Task OtherBrandsAreReadThroughTheMpsController()
        {
            var mono = Printer("127.0.0.11");
            var color = Printer("127.0.0.12");

            Assert.Equal("LXK4514A0B7", await Read(mono, DPROP.KDMPGetDeviceSerialNumber));
            Assert.Equal("Monochrome", await Read(mono, DPROP.KDMPGetDeviceType));
            Assert.Equal("3100R810123", await Read(color, DPROP.KDMPGetDeviceSerialNumber));
            Assert.Equal("Color", await Read(color, DPROP.KDMPGetDeviceType));
            Assert.Equal("00:26:73:44:55:66", await Read(color, DPROP.KDMPGetDeviceMACAddress));
        }

        [Fact]
        public async Task AnAddressWhereNothingAnswersEndsInTheMpsTimeoutError()
        {
            var error = await Assert.ThrowsAsync<System.ArgumentException>(() => Printer("127.0.0.13").GetPropertyAsync(DPROP.KDMPGetDeviceSerialNumber));

            Assert.Equal("Failed to retrieve MPS Device information.", error.Message);
        }
    }
}
