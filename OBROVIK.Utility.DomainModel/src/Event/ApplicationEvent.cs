namespace OBROVIK.Utility.DomainModel.Event
{
    /// <summary>
    /// An event reported to the rule manager and handed on to the services that listen to its type.
    /// </summary>
    public class ApplicationEvent
    {
        public ApplicationEventType EventType { get; set; }

        public ApplicationEventArgs EventArgs { get; set; }
    }
}
