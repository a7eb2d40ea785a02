/*
 * Builds gateway service URLs by joining a base address with fixed relative route strings. Public
 * constants hold the relative paths, grouped by prefixes such as setup/, agent/ and Auth/. Each
 * public Url method passes one constant to FormatRout, which adds a slash only when the base lacks
 * one. Two FormatRoute overloads join the same way and then replace {name} placeholders, such as
 * the one in DownloadLogs, with one value or with values looked up by name. Every member is a
 * constant or static, so no state is shared.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SyreVo.Utility.Communication.Routes
{
    /// <summary>
    /// Gateway service routes, joined by this class's own private helpers instead of RoutHelpers.
    /// </summary>
    public class GatewayRoutes
    {
        /// <summary>
        /// Root segment of the service. GetMainUrl joins it onto the base address on its own, while
        /// the other Url methods join their routes directly onto the base and not under this
        /// segment.
        /// </summary>
        public const string MainServiceRoute = "gateway-service";

        public const string Agent = "agent";
        public const string Setup = "setup";

        public const string Eula = "setup/eula";
        public const string Connection = "setup/connection";
        public const string Registration = "setup/registration";
        public const string Review = "setup/review";
        public const string ConnectionMode = "setup/mode";

        public const string Proxy = "agent/proxy";

        public const string SystemInfo = "agent/system-info";
        public const string GatewayStatus = "agent/status";

        public const string Auth = "Auth";
        public const string ChangePassword = "Auth/change-password";
        public const string ResetPassword = "Auth/reset-password";

        /// <summary>
        /// {logType} stays in the URL as literal braces when joined by FormatRout alone. Only a
        /// FormatRoute overload replaces it.
        /// </summary>
        public const string DownloadLogs = "agent/logs/{logType}/download";
        public const string UpdateAgentLogs = "agent/logs/update";
        public const string DeviceRegistrationTasks = "device-registration-tasks";

        public const string PasswordPolicy = "Auth/password-policy";
        public const string LogOut = "Auth/logout";

        public const string DiscoverySettings = "discovery-settings";
        public const string DeviceSync = "devicesysnc";

        public const string SaveDatabase = "save-database";
        public const string GWVersion = "agent/gateway-version";
        public const string RestartGW = "agent/restart-gateway";
        public const string AutoUpgrade = "autoupgrade";
        public const string UpdatePollingIntervals = "agent/polling-intervals";
        public const string GWServerTime = "gateway-server-time";
        public const string Ports = "agent/ports";
        public const string DownloadLocalAgent = "agent/local-agent/download";
        public const string UpdateLocalAgent = "agent/local-agent/update";
        public const string DownloadPublicLocalAgent = "agent/local-agent/public-download";
        public const string CopyLocalAgent = "agent/local-agent/copy-url";

        public const string ReservedTasksConfiguration = "reserved-tasks/configuration";

        public const string GatewayInfoAnonymizationConfiguration = "gateway-info-anonymization/configuration";

        /// <summary>
        /// Each of these wrappers joins one fixed route onto baseAddress through FormatRout, so
        /// each inherits its requirement that baseAddress be non-empty.
        /// </summary>
        public static string GetMainUrl(string baseAddress)
        {
            return FormatRout(baseAddress, MainServiceRoute);
        }

        public static string GetGatewayStatus(string baseAddress)
        {
            return FormatRout(baseAddress, GatewayStatus);
        }

        public static string DiscoverySettingsUrl(string baseAddress)
        {
            return FormatRout(baseAddress, DiscoverySettings);
        }

        public static string GatewaySystemInfoUrl(string baseAddress)
        {
            return FormatRout(baseAddress, SystemInfo);
        }

        public static string UpdatePollingUrl(string baseAddress)
        {
            return FormatRout(baseAddress, UpdatePollingIntervals);
        }

        public static string DeviceSyncUrl(string baseAddress)
        {
            return FormatRout(baseAddress, DeviceSync);

        }

        private static string FormatRout(string baseAddress, string route)
        {
            if (baseAddress[baseAddress.Length - 1] == '/')
            {
                return string.Format("{0}{1}", baseAddress, route);
            }

            return string.Format("{0}/{1}", baseAddress, route);
        }


        private static string FormatRoute(string baseAddress, string route, object urlParam)
        {
            var url = FormatRout(baseAddress, route);
            // The lazy match stops at the first closing brace, so each placeholder matches on its
            // own. Every placeholder gets the same urlParam, including any braces in baseAddress.
            // DownloadLogs with "error" ends in "agent/logs/error/download". urlParam must be
            // non-null.
            var regex = new Regex("\\{(.*?)\\}");

            url = regex.Replace(url, urlParam.ToString());

            return url;
        }

        /// <summary>
        /// Builds one regex per key, and each regex replaces only the placeholders whose name
        /// equals that key exactly, with default case-sensitive matching. With {"logType":
        /// "error"}, DownloadLogs becomes ".../agent/logs/error/download".
        /// </summary>
        private static string FormatRoute(string baseAddress, string route, Dictionary<string, object> urlParams)
        {
            var url = FormatRout(baseAddress, route);
            foreach (var param in urlParams)
            {
                // The key goes into the pattern unescaped, so it must hold no regex
                // metacharacters. Placeholders with no matching key stay in the URL, and values
                // must be non-null.
                var regex = new Regex(string.Format("\\{{({0})\\}}", param.Key));

                // A match evaluator inserts the value literally, so a '$' in it is not read as
                // substitution syntax. This differs from the single-value overload, where the
                // replacement string is parsed for substitutions.
                url = regex.Replace(url, m => param.Value.ToString());
            }

            return url;
        }
    }
}
