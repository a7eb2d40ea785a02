using System;
using OBROVIK.Utility.DomainModel.Device;

namespace SyreVo.AccessDevice.DeviceRegistration.Helpers
{
    public static class DeviceHelper
    {
        private const int SoapPort = 9090;
        private const int SoapSslPort = 9091;

        /// <summary>
        /// The URL of a device service: the path of the service's default URL on the device's address and SOAP port
        /// (9090, or 9091 with SSL).
        /// </summary>
        public static string GetUrl(DeviceAdaptorParams adaptorParams, string serviceDefaultUrl, bool useSsl)
        {
            var builder = new UriBuilder(serviceDefaultUrl)
            {
                Scheme = useSsl ? Uri.UriSchemeHttps : Uri.UriSchemeHttp,
                Host = GetHost(adaptorParams),
                Port = useSsl ? SoapSslPort : SoapPort
            };
            return builder.Uri.ToString();
        }

        /// <summary>
        /// The root URL of the device's web server (default HTTP or HTTPS port).
        /// </summary>
        public static string GetWebUrl(DeviceAdaptorParams adaptorParams, bool useSsl)
        {
            return (useSsl ? Uri.UriSchemeHttps : Uri.UriSchemeHttp) + "://" + GetHost(adaptorParams);
        }

        private static string GetHost(DeviceAdaptorParams adaptorParams)
        {
            var ip = adaptorParams.IpAddress;
            return ip != null && ip.Contains(":") && !ip.StartsWith("[") ? "[" + ip + "]" : ip;
        }
    }
}
