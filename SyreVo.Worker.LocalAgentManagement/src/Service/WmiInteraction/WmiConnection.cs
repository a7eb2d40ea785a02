/*
 * Holds a WMI scope for the local machine or for a remote host with credentials, and builds class
 * lookups and WQL queries against it. Each lookup clones the default path, and a query that needs
 * another namespace clones the scope, so the stored defaults stay unchanged. The scope instance
 * itself is shared with callers through GetDefaultScope.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace SyreVo.Worker.LocalAgentManagement.Service.WmiInteraction
{
    internal class WmiConnection
    {
        private readonly ManagementScope defaultScope;
        private readonly ManagementPath defaultPath;

        public WmiConnection()
        {
            defaultPath = ManagementPath.DefaultPath.Clone();
            defaultScope = new ManagementScope(defaultPath);
        }

        /// <summary>
        /// Sets the server on the cloned default path, so the remote scope keeps the default
        /// namespace and only the host and credentials differ.
        /// </summary>
        public WmiConnection(string hostName, string username, string password)
        {
            defaultPath = ManagementPath.DefaultPath.Clone();
            defaultPath.Server = hostName;
            defaultScope = new ManagementScope(defaultPath)
            {
                Options = new ConnectionOptions()
                {
                    Username = username,
                    Password = password
                }
            };
        }

        public void Connect()
        {
            // Returns at once if the scope is already connected, so repeated calls do not
            // reconnect.
            if (defaultScope.IsConnected)
                return;

            defaultScope.Connect();
        }

        public ManagementClass GetClass(string name, string namespacePath = null)
        {
            // The path is cloned so that the class name and namespace set here do not change the
            // stored default path.
            var path = defaultPath.Clone();
            if (namespacePath != null)
                path.NamespacePath = namespacePath;
            path.ClassName = name;

            var result = new ManagementClass(defaultScope, path, new ObjectGetOptions());
            // Get loads the class definition now, so a missing class or a connection error shows
            // up here rather than on first use.
            result.Get();
            return result;
        }

        public IEnumerable<ManagementBaseObject> Select(string className, string namespacePath = null, string[] properties = null, string filter = null)
        {
            var selectedProperties = properties == null ? "*" : string.Join(", ", properties);

            // Builds WQL such as SELECT Version FROM Win32_Product WHERE Name='x'; the filter text
            // goes in verbatim, so callers must supply valid WQL.
            var queryString = $"SELECT {selectedProperties} FROM {className}";

            if (filter != null)
                queryString += $" WHERE {filter}";
            var query = new ObjectQuery(queryString);

            ManagementScope scope;
            if (namespacePath == null)
                scope = defaultScope; //no clone
            else
            {
                // Only a non-default namespace needs its own scope; cloning keeps the shared
                // default scope on its original namespace.
                scope = defaultScope.Clone();
                scope.Path.NamespacePath = namespacePath;
            }

            var searcher = new ManagementObjectSearcher(scope, query);
            return searcher.Get().Cast<ManagementBaseObject>();
        }

        /// <summary>
        /// Returns the shared instance rather than a copy, so changes made by a caller affect every
        /// later query on this connection.
        /// </summary>
        public ManagementScope GetDefaultScope()
        {
            return defaultScope;
        }
    }
}
