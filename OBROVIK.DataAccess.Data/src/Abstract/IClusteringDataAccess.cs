using OBROVIK.Utility.DomainModel.Clustering;
using System.Collections.Generic;

namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// The instances of the cluster, table "ClusterInstance".
    /// </summary>
    public interface IClusteringDataAccess
    {
        IEnumerable<InstanceInfo> GetInstanceInfo(IEnumerable<string> instanceIds);

        List<InstanceInfo> GetInstanceList();

        /// <summary>Records an instance (the one starting) or updates its address and ports.</summary>
        void AddOrUpdateInstance(InstanceInfo instance);

        /// <summary>
        /// Takes the halted instances out of the cluster: removes them unless they stay registered (keepInstances).
        /// </summary>
        bool HaltInstance(IEnumerable<string> instanceIds, bool keepInstances);
    }
}
