namespace OBROVIK.Utility.DomainModel.TaskManager
{
    /// <summary>
    /// Routes of the task manager service.
    /// </summary>
    public static class TaskRoutes
    {
        /// <summary>Joins base and route; a "{...}" placeholder in the route takes the parameter.</summary>
        public static string TaskRouteHelper(string baseUri, string route, string parameter = null)
        {
            if (parameter != null)
            {
                route = System.Text.RegularExpressions.Regex.Replace(route, "{[^}]*}", parameter);
            }
            return baseUri.TrimEnd('/') + "/" + route.TrimStart('/');
        }
    }
}
