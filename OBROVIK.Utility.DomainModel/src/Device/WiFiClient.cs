/*
 * A Wi-Fi client entry with its MacAddress and DeviceName strings, as listed in WiFiInfo.Clients.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class WiFiClient
    {
        public string MacAddress { get; set; }

        public string DeviceName { get; set; }
    }
}
