// STAND-IN for WMI (see StandInHost.cs): event subscription. The stand-in host raises no events (it has no network drives).
namespace System.Management
{
    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class EventArrivedEventArgs : EventArgs
    {
    }

    public class WqlEventQuery
    {
        public string EventClassName { get; set; }

        public TimeSpan WithinInterval { get; set; }

        public string Condition { get; set; }
    }

    public class ManagementEventWatcher
    {
        public ManagementEventWatcher(WqlEventQuery query)
        {
        }

        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
        }
    }
}
