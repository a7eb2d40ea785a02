/*
 * Reads live values from the two stub printers over SNMP through the device controller and checks
 * them against fixed expectations. Printer builds a controller per address with an SNMP timeout,
 * and Read unwraps a successful RequestResult so assertions compare raw values. Failure cases skip
 * Read and check the error code of the result itself. The tests share no state, but each needs the
 * stub printers listening.
 */
using System.Collections;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;
using Xunit;

namespace SyreVo.Tests.Device
{
    // Needs the printer stand-ins (stubs/printers/start.sh, run by CI before the tests).
    public class SnmpDeviceControllerTests
    {
        /// <summary>
        /// Gets a controller for the given brand key with the timeout in milliseconds set on the
        /// SNMP part of the adaptor parameters; 3000 suits answering stubs, while the
        /// silent-address test passes 300 so its timeout arrives quickly.
        /// </summary>
        private static IDeviceController Printer(string ip, int timeoutMs = 3000)
        {
            var adaptorParams = new AdaptorParams(ip);
            adaptorParams.AdaptorSnmpParams.Timeout = timeoutMs;
            return DeviceController.GetController("JALROVIK", adaptorParams);
        }

        /// <summary>
        /// Fails the test with the result's own error message when the read didn't succeed, so a
        /// broken read reports why rather than as a value mismatch; the value comes back untyped
        /// and callers cast list properties to ArrayList.
        /// </summary>
        private static async Task<object> Read(IDeviceController controller, int propID)
        {
            var result = (RequestResult)await controller.GetPropertyAsync(propID);
            Assert.True(result.IsSuccess(), result.ErrorMessage);
            return result.getValue();
        }

        [Fact]
        public async Task ReadsEachPrintersIdentityCountersTonersAndAlerts()
        {
            var mono = Printer("127.0.0.11");
            var color = Printer("127.0.0.12");

            Assert.Equal("Lexmark MS621", await Read(mono, DeviceControllerProperties.DEV_MODELNAME));
            Assert.Equal("LXK4514A0B7", await Read(mono, DeviceControllerProperties.DEV_SERIALNUMBER));
            Assert.Equal("00:21:B7:11:22:33", await Read(mono, DeviceControllerProperties.DEV_MACADDRESS));
            Assert.Equal(48211L, await Read(mono, DPROP.KDMPGetTotalCountOfPagesForAllFunctions));
            Assert.Equal("Monochrome", await Read(mono, DPROP.KDMPGetDeviceType));
            Assert.Equal(DeviceStatus.READY, await mono.GetDeviceStatusAsync());

            Assert.Equal("RICOH IM C3000", await Read(color, DeviceControllerProperties.DEV_MODELNAME));
            Assert.Equal("3100R810123", await Read(color, DeviceControllerProperties.DEV_SERIALNUMBER));
            Assert.Equal(127530L, await Read(color, DPROP.KDMPGetTotalCountOfPagesForAllFunctions));
            Assert.Equal(new ArrayList { 40, 25, 10, 80, -3 }, (ArrayList)await Read(color, DPROP.KDMPGetLevelsOfSupportedTonerKinds));
            // Alerts are a list of rows, each itself an ArrayList; the second row's seventh field
            // holds the alert text.
            var alerts = (ArrayList)await Read(color, DPROP.KDMPGetAlerts);
            Assert.Equal("Waste toner bottle nearly full", ((ArrayList)alerts[1])[6]);
            Assert.Equal(DeviceStatus.JOB, await color.GetDeviceStatusAsync());
        }

        [Fact]
        public async Task SilentAddressTimesOutAndUnreadablePropertyIsAnError()
        {
            // No stub answers here, so with a 300 ms timeout the read fails fast with
            // ERROR_TIMEOUT and the status query gives NotConnected.
            var silent = Printer("127.0.0.19", timeoutMs: 300);
            var result = (RequestResult)await silent.GetPropertyAsync(DeviceControllerProperties.DEV_SERIALNUMBER);

            Assert.Equal(RequestResult.ERROR_TIMEOUT, result.getError());
            Assert.Equal(DeviceStatus.NotConnected, await silent.GetDeviceStatusAsync());
            // An answering printer asked for a property number it has no value for gives
            // ERROR_NOT_SUPPORTED, not a timeout.
            Assert.Equal(RequestResult.ERROR_NOT_SUPPORTED, ((RequestResult)await Printer("127.0.0.11").GetPropertyAsync(10430)).getError());
        }

        [Fact]
        public async Task StoredDeviceWithSnmpV3AuthPrivIsReadAndAWrongPasswordIsAnAuthenticationError()
        {
            // Builds a fresh controller from stored-device parameters with SNMPv3 authentication
            // (SHA) and encryption (AES) on; only the password differs between the two reads.
            IDeviceController V3Printer(string password) => DeviceController.GetController(new DeviceAdaptorParams
            {
                IpAddress = "127.0.0.11", BrandName = "JALROVIK", SnmpTimeout = 3, SnmpRetries = 1, IsUseSnmpv3 = true,
                SnmpV3UserName = "syrevo", SnmpV3Password = password, SnmpV3Authentycation = true, SnmpV3AuthentycationMethod = AuthProtocol.SHA,
                SnmpV3IsEncryption = true, SnmpV3EncryptionType = PrivProtocol.AES
            });

            Assert.Equal("LXK4514A0B7", await Read(V3Printer("syrevo-v3-pass"), DeviceControllerProperties.DEV_SERIALNUMBER));
            Assert.Equal(RequestResult.ERROR_AUTHENTICATION, ((RequestResult)await V3Printer("wrong-pass-1").GetPropertyAsync(DeviceControllerProperties.DEV_SERIALNUMBER)).getError());
        }
    }
}
