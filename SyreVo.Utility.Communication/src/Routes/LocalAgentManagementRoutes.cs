/*
 * Holds route segments under device-agent-management for the host list, discovery, install,
 * uninstall, connection settings and the active task. Each of discover, install and uninstall has
 * a status route with a {taskId} placeholder, and cancel/{taskId} takes the same kind of id.
 */
namespace SyreVo.Utility.Communication.Routes
{
    public static class LocalAgentManagementRoutes
    {
        public const string MainRoute = "device-agent-management";
        public const string HostList = "host-list";
        public const string Discover = "discover";
        public const string DiscoverStatus = "discovery-status/{taskId}";
        public const string Install = "install";
        public const string InstallStatus = "installation-status/{taskId}";
        public const string Uninstall = "uninstall";
        public const string UninstallStatus = "uninstallation-status/{taskId}";
        public const string CancelTask = "cancel/{taskId}";
        public const string ConnectionSettings = "connection-settings";
        public const string ActiveTask = "get-active-task";
    }
}
