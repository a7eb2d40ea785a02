/*
 * Checks how discovery turns address text into targets and probes them. Two helpers expand ranges
 * with both ends included, the SNMP probe returns only addresses that answer, and the toner
 * extractor assigns levels by colour name.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using KDM.AccessDevice.DeviceController.Discoverer;
using KDM.Service.DeviceSettingsCore.DeviceSettingsExtractors;
using OBROVIK.Utility.Common.Common;
using Xunit;
using Zenvivia.Printing;

namespace SyreVo.Tests.Discovery
{
    public class DiscoveryTargetsTests
    {
        [Fact]
        public void RangeGivesEveryAddressAndNoneWhenStartIsPastEnd()
        {
            // The second range crosses an octet boundary: the last octet goes from 255 to 0 while
            // the third goes up by one.
            Assert.Equal(new[] { "127.0.0.10", "127.0.0.11", "127.0.0.12", "127.0.0.13" }, IpHelper.GetIPRange("127.0.0.10", "127.0.0.13"));
            Assert.Equal(new[] { "127.0.0.255", "127.0.1.0" }, IpHelper.GetIPRange("127.0.0.255", "127.0.1.0"));
            Assert.Empty(IpHelper.GetIPRange("127.0.0.13", "127.0.0.10"));
        }

        [Fact]
        public void RangeExpressionsCountAcrossOctetsAndGiveNoneWhenWrittenHighToLow()
        {
            // Last octets 250 to 255 give 6 addresses and 0 to 5 give 6 more, 12 in all.
            Assert.Equal(12, IPHelper.CountIPs("127.0.255.250-127.1.0.5"));
            Assert.Empty(IPHelper.GetIPs("127.0.0.13-10"));
            Assert.Empty(IPHelper.GetIPs("printer-127.0.0.10"));
            Assert.Equal(0, IPHelper.CountIPs("127.0.0.13-127.0.0.10"));
            Assert.Empty(IPHelper.GetIPs("127.0.0.13-127.0.0.10"));
        }

        [Fact]
        public async Task PrinterProbeFindsOnlyTheAddressThatAnswers()
        {
            var found = await PrinterDiscoverer.DiscoverAllAsync(IPAddress.Parse("127.0.0.11"), 161, "public", 2000);
            Assert.Equal(new[] { IPAddress.Parse("127.0.0.11") }, found.ToArray());

            Assert.Empty(await PrinterDiscoverer.DiscoverAllAsync(IPAddress.Parse("127.0.0.13"), 161, "public", 500));
        }

        [Fact]
        public async Task TonersGoToTheColourTheirNameNames()
        {
            var controller = DeviceController.GetController("JALROVIK", new AdaptorParams("127.0.0.12"));
            var toners = await new TonersGatewayExtractor(controller, "127.0.0.12", true).ExtractPropertiesAsync(true);

            // The colour stub reports 40, 25, 10, 80 and -3 in its own order; the extractor must
            // place 80 under black and the rest under cyan, magenta, yellow and waste.
            Assert.Equal(new int?[] { 80, 40, 25, 10, -3 }, new[] { toners.Black, toners.Cyan, toners.Magenta, toners.Yellow, toners.Waste });
        }
    }
}
