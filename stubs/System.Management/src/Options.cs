// STAND-IN for WMI (see StandInHost.cs): option holders of the calls SyreVo.Worker.LocalAgentManagement makes.
namespace System.Management
{
    public class ConnectionOptions
    {
        public string Username { get; set; }

        /// <summary>
        /// Readable here; System.Management's Password can only be set.
        /// </summary>
        public string Password { get; set; }
    }

    public class ObjectGetOptions
    {
    }

    public class InvokeMethodOptions
    {
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; }
    }

    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message)
        {
        }
    }
}
