namespace OBROVIK.Utility.DomainModel.Event
{
    public class ApplicationEventArgs
    {
        /// <summary>JSON of the event's model.</summary>
        public string Value { get; set; }
    }
}
