/*
 * Holds device-list route constants; Type and MainRoute share one value, and the class can be
 * instantiated.
 */
namespace SyreVo.Utility.Communication.Routes
{
    public class DeviceListRows
    {
        public const string Type = "device-list";
        public const string MainRoute = "device-list";

        public const string GetDevices = "devices";

        public DeviceListRows()
        {
        }
    }
}
