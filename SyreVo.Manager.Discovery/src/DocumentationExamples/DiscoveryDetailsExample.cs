/*
 * Supplies a sample request body for API documentation: a discovery labelled Range over four
 * loopback addresses, .10 to .13, using SNMP v1/v2 with both community names set to public.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Discovery;
using SyreVo.Utility.DomainModel.Discovery;

namespace OBROVIK.Utility.Common.DocumentationExamples.Discovery
{
    /// <summary>Swagger example of a discovery request body (a range on this machine).</summary>
    public class DiscoveryDetailsExample
    {
        /// <summary>
        /// Builds a new instance on each call.
        /// </summary>
        public object GetExamples()
        {
            return new DiscoveryDetails
            {
                Label = "Range",
                ByRangesAddresses = new ByRangesAddresses { RangesAddresses = new List<DiscoveryRange> { new DiscoveryRange { StartIp = "127.0.0.10", EndIp = "127.0.0.13" } } },
                DeviceConnectionParams = new DeviceConnectionParams { IsUseSnmpv1v2 = true, ReadCommunity = "public", WriteCommunity = "public", SnmpTimeout = 5, SnmpRetries = 1 }
            };
        }
    }
}
