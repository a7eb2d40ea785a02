/*
 * Base of the event argument models, carrying the event type; the GW reset, restart and
 * maintenance models derive from it.
 */
namespace OBROVIK.Utility.DomainModel.Event.EventArgsModel
{
    public class ApplicationEventModel
    {
        public ApplicationEventType EventType { get; set; }
    }
}
