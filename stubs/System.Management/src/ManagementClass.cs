// STAND-IN for WMI (see StandInHost.cs): a WMI class of the host (instances and static methods) and a WQL searcher.
using System.Linq;

namespace System.Management
{
    public class ManagementClass : ManagementObject
    {
        private readonly ManagementScope scope;

        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
        {
            this.scope = scope;
            ClassName = path.ClassName;
        }

        public MethodDataCollection Methods { get; } = new MethodDataCollection();

        public void Get()
        {
            if (!scope.IsConnected)
                scope.Connect();
        }

        public ManagementObjectCollection GetInstances()
        {
            Get();
            return new ManagementObjectCollection(StandInHost.GetInstances(ClassName));
        }

        public ManagementBaseObject GetMethodParameters(string methodName) => new ManagementBaseObject();

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            Get();
            return StandInHost.Invoke(ClassName, methodName, inParameters);
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly ManagementScope scope;
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.scope = scope;
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            if (!scope.IsConnected)
                scope.Connect();
            string[] words = query.QueryString.Split(' ');
            // Only the word after FROM is used, so a WHERE clause or a property list is ignored
            // here, unlike WMI, which evaluates the whole WQL query.
            string className = words[Array.FindIndex(words, w => w.Equals("FROM", StringComparison.OrdinalIgnoreCase)) + 1];
            return new ManagementObjectCollection(StandInHost.GetInstances(className).ToList());
        }
    }
}
