/*
 * Builds polling URLs by passing the arguments straight to the task manager's
 * TaskRoutes.TaskRouteHelper, so both services share one URL format.
 */
namespace OBROVIK.Utility.Communication.Routes
{
    /// <summary>Routes of the polling service ({endpoint}/settings ...).</summary>
    public static class PollingRoutes
    {
        public static string TaskRouteHelper(string baseUri, string route, string parameter)
        {
            return OBROVIK.Utility.DomainModel.TaskManager.TaskRoutes.TaskRouteHelper(baseUri, route, parameter);
        }
    }
}
