using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp;

namespace KDM.AccessDevice.DeviceController.Discoverer
{
    /// <summary>
    /// Local-segment printer discovery over SNMP v3: no v3 probe is sent, so none are found.
    /// </summary>
    public static class PrinterDiscovererSNMPv3
    {
        public static Task<ISet<IPAddress>> DiscoverAllAsync(IPAddress target, SnmpParams snmpParams)
        {
            return Task.FromResult<ISet<IPAddress>>(new HashSet<IPAddress>());
        }
    }
}
