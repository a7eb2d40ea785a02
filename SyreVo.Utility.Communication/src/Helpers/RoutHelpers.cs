/*
 * Builds request URLs by joining a base address and a route, then optionally filling brace
 * placeholders such as {taskId} with values.
 */
using System.Text.RegularExpressions;

namespace SyreVo.Utility.Communication.Helpers
{
    internal static class RoutHelpers
    {
        internal static string FormatRout(string baseAddress, string route)
        {
            if (baseAddress[baseAddress.Length - 1] == '/')
            {
                return $"{baseAddress}{route}";
            }

            return $"{baseAddress}/{route}";
        }

        internal static string FormatRoute
        (
            string baseAddress, 
            string route, 
            object urlParam
        )
        {
            var url = FormatRout(baseAddress, route);

            // Every brace placeholder receives the same value: status/{taskId} with 42 gives
            // status/42.
            var regex = new Regex(@"\{(.*?)\}");
            url = regex.Replace(url, urlParam.ToString());

            return url;
        }

        internal static string FormatRoute
        (
            string baseAddress, 
            string route, 
            System.Collections.Generic.Dictionary<string, object> urlParams
        )
        {
            var url = FormatRout(baseAddress, route);

            foreach(var param in urlParams)
            {
                var regex = new Regex(string.Format(@"\{{({0})\}}", param.Key));
                // Only placeholders named by a key are replaced, and the evaluator inserts the
                // value literally, so $ in a value is not read as a substitution.
                url = regex.Replace(url, m => param.Value.ToString());
            }

            return url;
        }
    }
}
