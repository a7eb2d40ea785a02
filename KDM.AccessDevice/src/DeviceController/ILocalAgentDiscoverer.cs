/*
 * Contract with one call that yields a sequence of IP addresses.
 */
using System.Collections.Generic;
using System.Net;

namespace KDM.AccessDevice.DeviceController
{
    public interface ILocalAgentDiscoverer
    {
        IEnumerable<IPAddress> Discover();
    }
}
