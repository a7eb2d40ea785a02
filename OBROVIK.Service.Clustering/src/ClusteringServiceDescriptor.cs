/*
 * Describes the clustering application service by its service name, its URI segment "clustering"
 * and an empty operation list.
 */
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.ServiceRegistry;
using System.Collections.Generic;

namespace OBROVIK.Service.Clustering
{
    public class ClusteringServiceDescriptor : ApplicationServiceDescriptor
    {
        /// <summary>
        /// The name of the service
        /// </summary>
        public override ServiceName Name => ServiceName.Clustering;

        /// <summary>
        /// A new empty list on each read, so no operation types are declared.
        /// </summary>
        public override IEnumerable<OperationType> Operations => new List<OperationType>();

        public override string UriName => "clustering";
    }
}
