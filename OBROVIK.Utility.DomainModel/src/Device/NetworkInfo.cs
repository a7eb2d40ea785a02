/*
 * Groups a device's network data: nullable Ethernet mode, IPv4 and IPv6 details, interface type as
 * a raw int, host name and two wireless objects.
 */
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace OBROVIK.Utility.DomainModel.Device
{
    public class NetworkInfo
    {
        public EthernetModeType? EthernetMode { get; set; }

        public IpV4Info IpV4 { get; set; }

        public IpV6Info IpV6 { get; set; }

        public int? NetworkInterfaceType { get; set; }

        public string HostName { get; set; }

        public WirelessLanInfo WirelessInfo { get; set; }

        public WiFiInfo WiFiInfo { get; set; }
    }
}
