namespace OBROVIK.Utility.Communication.Routes
{
    public static class DeviceRoutes
    {
        /// <summary>
        /// The gateway service's "delete devices" URL (device ids go in the query as deviceIds). No controller of the tree
        /// serves it yet; its only caller (ITmmsIntegrationService.DeleteDevice) is reached by nothing.
        /// </summary>
        public static string DeleteDeleteDevices(string baseAddress)
        {
            return baseAddress.TrimEnd('/') + "/devices";
        }
    }
}
