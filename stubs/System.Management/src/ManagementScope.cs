// STAND-IN for WMI (see StandInHost.cs): a connection to a host's namespace.
namespace System.Management
{
    public class ManagementScope
    {
        public ManagementScope(ManagementPath path)
        {
            Path = path;
            Options = new ConnectionOptions();
        }

        public ManagementPath Path { get; private set; }

        public ConnectionOptions Options { get; set; }

        public bool IsConnected { get; private set; }

        public void Connect()
        {
            // The credentials in Options are ignored here, and only the server name decides,
            // unlike a real WMI connection.
            StandInHost.CheckReachable(Path?.Server);
            IsConnected = true;
        }

        public ManagementScope Clone() => new ManagementScope(Path.Clone()) { Options = Options, IsConnected = IsConnected };
    }
}
