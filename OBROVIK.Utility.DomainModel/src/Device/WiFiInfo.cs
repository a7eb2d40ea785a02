/*
 * Wi-Fi interface settings: a direct-mode flag, device name, SSID, security type, pre-shared key,
 * channel and a list of WiFiClient entries. Every scalar is nullable, and Clients may be null as
 * well as empty, so readers should check for both.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace OBROVIK.Utility.DomainModel.Device
{
    public class WiFiInfo
    {
        public bool? WiFiDirectMode { get; set; }

        public string DeviceName { get; set; }

        public string Ssid { get; set; }

        public WirelessInfoSecurity? Security { get; set; }

        public string PreSharedKey { get; set; }

        public int? Channel { get; set; }

        public List<WiFiClient> Clients { get; set; }
    }
}
