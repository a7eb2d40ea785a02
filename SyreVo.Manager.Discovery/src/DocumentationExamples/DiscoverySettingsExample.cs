/*
 * Supplies a sample list for API documentation with one default discovery entry that holds SNMP
 * v1/v2 connection parameters and no address ranges.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Discovery;

namespace OBROVIK.Utility.Common.DocumentationExamples.Discovery
{
    /// <summary>Swagger example of the default discovery settings (passwords blanked).</summary>
    public class DiscoverySettingsExample
    {
        public object GetExamples()
        {
            return new List<DiscoveryDetails>
            {
                new DiscoveryDetails
                {
                    // Only the label and the connection parameters are set; every other field
                    // keeps its default.
                    Label = "Default",
                    DeviceConnectionParams = new DeviceConnectionParams { IsUseSnmpv1v2 = true, ReadCommunity = "public", WriteCommunity = "public", SnmpTimeout = 5, SnmpRetries = 1 }
                }
            };
        }
    }
}
