/*
 * Mutable pair of address and timeout for PrinterSpecific audits.
 */
using System.Net;

namespace Zenvivia.Printing
{
    public class PrinterTarget
    {
        public int Timeout;
        public IPAddress Address;
    }
}
