using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp;

namespace KDM.AccessDevice.DeviceController.Discoverer
{
    /// <summary>
    /// Local-segment printer discovery over SNMP v3. The SNMP library of this tree speaks v1/v2c only
    /// (notes-snmp.md), so no v3 probe is sent and none are found.
    /// </summary>
    public static class PrinterDiscovererSNMPv3
    {
        public static Task<ISet<IPAddress>> DiscoverAllAsync(IPAddress target, SnmpParams snmpParams)
        {
            return Task.FromResult<ISet<IPAddress>>(new HashSet<IPAddress>());
        }
    }
}
