/*
 * Holds route strings for the device discovery service under its own main route, and has helpers
 * that join a base address with one of these segments through RoutHelpers.FormatRout. GetMainUrl
 * is the only helper that uses MainRout.
 */
using SyreVo.Utility.Communication.Helpers;
using System;

namespace SyreVo.Utility.Communication.Routes
{
    public class DiscoveryServiceRoutes
    {
        public const string MainRout = "gw-device-discovery-service";
        public const string Type = "DiscoveryService";
        public const string DiscoveryInterval = "discovery-interval";

        public const string byAddressList = "addresses";
        public const string byAddressRange = "range";
        public const string onLocalNetwork = "broadcast";

        /// <summary>
        /// Unlike Discovery.cancel, this segment has no task placeholder, and Cancel below takes
        /// only the base address.
        /// </summary>
        public const string cancel = "cancel";

        public static string GetMainUrl(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, MainRout);
        }

        public static string ByAddressList(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, byAddressList);
        }

        public static string ByAddressRange(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, byAddressRange);
        }

        public static string OnLocalNetwork(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, onLocalNetwork);
        }

        public static string Cancel(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, cancel);
        }
    }
}
