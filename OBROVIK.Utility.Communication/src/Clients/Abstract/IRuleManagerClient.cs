using System;
using System.Threading.Tasks;

namespace OBROVIK.Utility.Communication.Clients.Abstract
{
    /// <summary>
    /// Finds the rule manager, which takes application events at "events/report" and hands them to the services listening to them.
    /// </summary>
    public interface IRuleManagerClient
    {
        Task<Uri> GetServiceEndpoint();
    }
}
