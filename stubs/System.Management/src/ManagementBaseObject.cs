// STAND-IN for WMI (see StandInHost.cs): a WMI object (named properties), its methods and collections.
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>
    /// An unknown property gives null in this stub, unlike System.Management, which throws
    /// ManagementException.
    /// </summary>
    public class ManagementBaseObject : IDisposable
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName]
        {
            get => properties.TryGetValue(propertyName, out object value) ? value : null;
            set => properties[propertyName] = value;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal string ClassName { get; set; }

        public object InvokeMethod(string methodName, object[] args)
        {
            // This stub ignores args and never writes out-parameters back into them, unlike
            // System.Management.
            return StandInHost.Invoke(ClassName, methodName, null)["ReturnValue"];
        }
    }

    public class MethodData
    {
        public ManagementBaseObject InParameters { get; } = new ManagementBaseObject();
    }

    public class MethodDataCollection
    {
        public MethodData this[string methodName] => new MethodData();
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly IEnumerable<ManagementBaseObject> objects;

        internal ManagementObjectCollection(IEnumerable<ManagementBaseObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator() => objects.GetEnumerator();

        public void Dispose()
        {
        }
    }
}
