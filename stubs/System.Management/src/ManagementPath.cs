// STAND-IN for WMI (see StandInHost.cs): a WMI object path (\\server\namespace:class).
namespace System.Management
{
    public class ManagementPath
    {
        public ManagementPath()
        {
        }

        /// <summary>
        /// The whole string becomes ClassName here, while System.Management parses server,
        /// namespace and class out of it.
        /// </summary>
        public ManagementPath(string path)
        {
            ClassName = path;
        }

        public static ManagementPath DefaultPath => new ManagementPath { Server = ".", NamespacePath = @"root\cimv2" };

        public string Server { get; set; }

        public string NamespacePath { get; set; }

        public string ClassName { get; set; }

        public ManagementPath Clone() => (ManagementPath)MemberwiseClone();
    }
}
