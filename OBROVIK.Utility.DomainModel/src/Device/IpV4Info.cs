/*
 * IPv4 settings of a device: whether the address is used, plus DHCP and auto IP as nullable flags,
 * then address, mask, gateway, domain and two DNS servers as unparsed strings.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class IpV4Info
    {
        public bool? IsUsed { get; set; }

        public bool? Dhcp { get; set; }

        public bool? AutoIp { get; set; }

        public string IpAddress { get; set; }

        public string SubnetMask { get; set; }

        public string DefaultGateway { get; set; }

        public string DomainName { get; set; }

        public string PrimaryDnsServer { get; set; }

        public string SecondaryDnsServer { get; set; }
    }
}
