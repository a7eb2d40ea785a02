using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Service;

namespace OBROVIK.Utility.DomainModel.ServiceRegistry
{
    /// <summary>
    /// Describes a service: its registry name and the uri name its controllers are routed under.
    /// </summary>
    public abstract class ApplicationServiceDescriptor
    {
        public abstract ServiceName Name { get; }

        public abstract string UriName { get; }

        public virtual IEnumerable<OperationType> Operations => new List<OperationType>();
    }
}
