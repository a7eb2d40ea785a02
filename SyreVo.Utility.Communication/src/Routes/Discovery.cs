/*
 * Collects route strings for the discovery service and builds full URLs from them. Each helper
 * passes a base address and one constant to RoutHelpers.FormatRout or FormatRoute and returns the
 * result. Only GetMainUrl uses MainRout; the other helpers join the base address with their own
 * segment, so the caller decides what that base address already holds. The class is not static,
 * but every member is static.
 */
using SyreVo.Utility.Communication.Helpers;
using System;

namespace SyreVo.Utility.Communication.Routes
{
    public class Discovery
    {
        public const string MainRout = "gw-discovery-service";
        public const string Type = "DiscoveryManager";
        public const string Discover = "discover";
        public const string Capabilities = "capabilities";

        public const string AddDiscoveryTask = "add-settings";
        public const string RunDiscoveryTask = "run";
        public const string DiscoverTemp = "discover-temp";
        public const string ViewScheduled = "view-scheduled";
        /// <summary>
        /// The {jobName} in this route and the next names a scheduled job.
        /// </summary>
        public const string ViewScheduledTask = "view/{jobName}";
        public const string EditScheduledTask = "edit/{jobName}";
        public const string DeleteScheduled = "delete";
        /// <summary>
        /// The {taskId} placeholder here, in DiscoveryStatus and in cancel identifies a discovery
        /// task.
        /// </summary>
        public const string DiscoveredDevices = "discovered-devices/{taskId}";
        public const string DiscoveryStatus = "status/{taskId}";
        public const string cancel = "cancel/{taskId}";
        public const string ActiveTaskId = "active-discovery-task-id";
        /// <summary>
        /// This segment uses underscores, unlike the hyphenated segments around it.
        /// </summary>
        public const string IsAnyTaskScheduled = "is_any_task_scheduled";


        /// <summary>
        /// Addresses, Range and broadcast have the same text as the matching constants in
        /// DiscoveryServiceRoutes, but they are used under a different main route.
        /// </summary>
        public const string Addresses = "addresses";
        public const string Range = "range";
        public const string broadcast = "broadcast";
        public const string byAddress = "byaddress";
        public const string DefaultSettings = "settings";
        public const string ReschedulePeriodicDiscoveries = "reschedule-periodic-discovery";

        public static string GetMainUrl(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, MainRout);
        }

        public static string ByAddress(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, byAddress);
        }

        public static string ByAddressList(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, Addresses);
        }

        public static string ByAddressRange(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, Range);
        }

        public static string OnLocalNetwork(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, broadcast);
        }

        public static string Cancel(string baseAddress, string taskId)
        {
            // This is the only helper that calls FormatRoute with a third argument, passing taskId
            // alongside the cancel template that holds the {taskId} placeholder.
            return RoutHelpers.FormatRoute(baseAddress, cancel, taskId);
        }

        public static string DefaultSetting(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, DefaultSettings);
        }

        public static string DiscoveryTask(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, Discover);
        }

        public static string AddScheduledDiscoveryTasks(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, AddDiscoveryTask);
        }

        public static string GetDiscoveryTasks(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, ViewScheduled);
        }

        public static string DeleteDiscoveryTasks(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, DeleteScheduled);
        }

        public static string ReschedulePeriodicDiscoveriesTask(string baseAddress)
        {
            return RoutHelpers.FormatRout(baseAddress, ReschedulePeriodicDiscoveries);
        }
    }
}
