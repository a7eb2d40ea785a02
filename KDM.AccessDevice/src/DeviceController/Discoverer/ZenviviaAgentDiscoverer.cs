using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace KDM.AccessDevice.DeviceController.Discoverer
{
    /// <summary>Hosts of Zenvivia agents on the local segment: every SNMP agent that answers a GET of sysObjectID.0.</summary>
    public static class ZenviviaAgentDiscoverer
    {
        public static Task<ISet<IPAddress>> DiscoverAllZenviviaAsync(IPAddress target, int port, string community, int timeoutMs)
        {
            return PrinterDiscoverer.ProbeAsync(target, port, community, "1.3.6.1.2.1.1.2.0", timeoutMs);
        }
    }
}
