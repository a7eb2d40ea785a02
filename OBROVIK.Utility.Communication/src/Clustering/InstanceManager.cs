/*
 * Gives the process a lasting cluster instance id. The first read takes the id kept in the system
 * information, or creates a GUID and stores it when none is kept; later reads return the cached
 * value.
 */
using System;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Ioc;

namespace OBROVIK.Utility.Clustering
{
    /// <summary>
    /// The instance id kept in the database's system information; a new one is made and stored the first time.
    /// </summary>
    [ImplementationOf(typeof(IInstanceManager))]
    public class InstanceManager : IInstanceManager
    {
        private readonly ISystemDataAccess systemDataAccess;
        /// <summary>
        /// Guards the first read, so concurrent first callers don't each create and store a
        /// different GUID.
        /// </summary>
        private readonly object sync = new object();
        private string instanceId;

        public InstanceManager(ISystemDataAccess systemDataAccess)
        {
            this.systemDataAccess = systemDataAccess;
        }

        public string InstanceID
        {
            get
            {
                lock (sync)
                {
                    if (instanceId == null)
                    {
                        // A null system-information record counts the same as an empty id.
                        string stored = systemDataAccess.GetSystemInformation()?.InstanceId;
                        if (string.IsNullOrEmpty(stored))
                        {
                            stored = Guid.NewGuid().ToString();
                            systemDataAccess.SetInstanceId(stored);
                        }
                        instanceId = stored;
                    }
                    return instanceId;
                }
            }
        }
    }
}
