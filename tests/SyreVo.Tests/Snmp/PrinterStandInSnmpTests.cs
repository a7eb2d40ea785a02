using System.Net;
using Lextm.SharpSnmpLib;
using Lextm.SharpSnmpLib.Messaging;
using Xunit;

namespace SyreVo.Tests.Snmp
{
    // Needs the printer stand-ins (stubs/printers/start.sh, run by CI before the tests).
    public class PrinterStandInSnmpTests
    {
        [Fact]
        public void ReadsEachPrintersOwnSerialNumberAndNoAnswerTimesOut()
        {
            const string prtGeneralSerialNumber = "1.3.6.1.2.1.43.5.1.1.17.1";
            var serial1 = Messenger.Get(VersionCode.V1, new IPEndPoint(IPAddress.Parse("127.0.0.11"), 161), "public", new[] { prtGeneralSerialNumber }, 3000, 1);
            var serial2 = Messenger.Get(VersionCode.V2, new IPEndPoint(IPAddress.Parse("127.0.0.12"), 161), "public", new[] { prtGeneralSerialNumber }, 3000, 1);

            Assert.Equal("LXK4514A0B7", serial1[0].ToString());
            Assert.Equal("3100R810123", serial2[0].ToString());
            // TimeoutException comes from the imported SharpSnmpLib messaging namespace; the 300
            // ms timeout keeps the unanswered case short.
            Assert.Throws<TimeoutException>(() => Messenger.Get(VersionCode.V2, new IPEndPoint(IPAddress.Parse("127.0.0.11"), 161), "wrong", new[] { prtGeneralSerialNumber }, 300));
        }
    }
}
