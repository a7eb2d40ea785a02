using System.Text.RegularExpressions;

namespace SyreVo.Utility.Communication.Routes
{
    public static class AutoUpdate
    {
        public const string MainRoute = "auto-update";

        public const string AutoUpdateSettings = "settings";
        public const string ScheduleAutoUpdateSettings = "schedule";
        
        public static string GetMainUrl(string baseAddress)
        {
            return FormatRout(baseAddress, MainRoute);
        }

        public static string GetAutoUpdateSettingsUrl(string baseAddress)
        {
            return FormatRout(baseAddress, AutoUpdateSettings);
        }
        
        public static string GetScheduleAutoUpdateSettingsUrl(string baseAddress)
        {
            return FormatRout(baseAddress, ScheduleAutoUpdateSettings);
        }

        /// <summary>
        /// A separating slash is added only when the base lacks one; an empty base throws
        /// IndexOutOfRangeException on the last-character check.
        /// </summary>
        private static string FormatRout(string baseAddress, string route)
        {
            if (baseAddress[baseAddress.Length - 1] == '/')
            {
                return $"{baseAddress}{route}";
            }

            return $"{baseAddress}/{route}";
        }

        private static string FormatRoute
        (
            string baseAddress, 
            string route, 
            object urlParam
        )
        {
            var url = FormatRout(baseAddress, route);

            // The lazy pattern matches each placeholder separately, so every brace placeholder in
            // the combined URL receives the same value.
            var regex = new Regex(@"\{(.*?)\}");
            url = regex.Replace(url, urlParam.ToString());

            return url;
        }

        private static string FormatRoute
        (
            string baseAddress, 
            string route, 
            System.Collections.Generic.Dictionary<string, object> urlParams
        )
        {
            var url = FormatRout(baseAddress, route);

            foreach(var param in urlParams)
            {
                // Each dictionary entry replaces only its own {key}, and placeholders with no
                // matching key stay in the URL.
                var regex = new Regex(string.Format(@"\{{({0})\}}", param.Key));
                url = regex.Replace(url, m => param.Value.ToString());
            }

            return url;
        }
    }
}
