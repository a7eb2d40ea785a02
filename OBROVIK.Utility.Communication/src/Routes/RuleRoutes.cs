/*
 * Joins a base URI and a route with exactly one slash between them.
 */
namespace OBROVIK.Utility.Communication.Routes
{
    public static class RuleRoutes
    {
        public const string MainRoute = "rule-manager";

        public static string TaskRouteHelper(string baseUri, string route)
        {
            return baseUri.TrimEnd('/') + "/" + route.TrimStart('/');
        }
    }
}
