/*
 * Contract for enumerating log sources, which decorators can filter, combine or reorder.
 */
using System.Collections.Generic;

namespace SyreVo.Worker.GatewayLogs.Services.Internal
{
    public interface ILogFinder
    {
        IEnumerable<ILogSource> EnumerateSources();
    }
}
