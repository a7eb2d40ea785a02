/*
 * IPv6 settings of a device: nullable use, RA and DHCP flags; manual, link-local, stateless and
 * stateful addresses with prefix lengths; gateway, domain and DNS servers.
 */
using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.Device
{
    public class IpV6Info
    {
        public bool? IsUsed { get; set; }

        public bool? Ra { get; set; }

        public bool? Dhcp { get; set; }

        public string ManualIpAddress { get; set; }

        public int? ManualIpAddressPrefixLength { get; set; }

        public string LinkLocalIpAddress { get; set; }

        /// <summary>
        /// Stateless addresses and their prefix lengths are two separate lists; this class does not
        /// keep them the same length, and both may be null.
        /// </summary>
        public List<string> StatelessIpAddress { get; set; }

        public List<int> StatelessIpAddressPrefixLength { get; set; }

        public string StatefulIpAddress { get; set; }

        public int? StatefulIpAddressPrefixLength { get; set; }

        public string DefaultGateway { get; set; }

        public string DomainName { get; set; }

        public string PrimaryDnsServer { get; set; }

        public string SecondaryDnsServer { get; set; }
    }
}
