using System.Text.RegularExpressions;

namespace SyreVo.Utility.Communication.Routes
{
    public class TmmsIntegrationRoutes
    {
        public const string MainRoute = "tmms-integration";
        public const string GetAlertsOperations = "alerts/operations";
        public const string ScheduleCountersTask = "counters/schedule";
        public const string ScheduleConsumablesTask = "consumables/schedule";
    

        public static string GetMainUrl(string baseAddress)
        {
            return FormatRout(baseAddress, MainRoute);
        }

        
        public static string GetScheduleCountersTaskUrl(string baseAddress)
        {
            return FormatRout(baseAddress, ScheduleCountersTask);
        }
        
        public static string GetScheduleConsumablesTaskUrl(string baseAddress)
        {
            return FormatRout(baseAddress, ScheduleConsumablesTask);
        }
        
        public static string GetAlertsOperationsUrl(string baseAddress)
        {
            return FormatRout(baseAddress, GetAlertsOperations);
        }
        
        /// <summary>
        /// A slash is added only when baseAddress lacks a trailing one; an empty base throws on the
        /// last-character read, and a null one throws NullReferenceException.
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

            // The lazy .*? stops at the first closing brace, so a/{x}/{y} with 5 becomes a/5/5
            // rather than a/5.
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
                // Each key builds its own pattern, so a/{x}/{y} with x=5 gives a/5/{y}, because
                // placeholders with no matching key remain.
                var regex = new Regex(string.Format(@"\{{({0})\}}", param.Key));
                url = regex.Replace(url, m => param.Value.ToString());
            }

            return url;
        }
    }
}
