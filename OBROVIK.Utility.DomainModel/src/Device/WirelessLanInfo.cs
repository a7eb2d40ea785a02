/*
 * Wireless LAN state: a mode flag, a numeric connection status, SSID, security type from the same
 * enum WiFiInfo uses, channel, and the RSSI kept as a string rather than a number.
 */
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace OBROVIK.Utility.DomainModel.Device
{
    public class WirelessLanInfo
    {
        public bool? WirelessLanMode { get; set; }

        public short? ConnectionStatus { get; set; }

        public string Ssid { get; set; }

        public WirelessInfoSecurity? Security { get; set; }

        public int? Channel { get; set; }

        public string Rssi { get; set; }
    }
}
