namespace OBROVIK.Utility.Communication.Routes
{
    public static class EventRoutes
    {
        /// <summary>Route (under a service's endpoint) at which an EventDependendController takes events from the rule manager.</summary>
        public const string Notify = "events/notify";
    }
}
