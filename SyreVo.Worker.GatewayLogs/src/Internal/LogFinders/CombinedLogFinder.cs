/*
 * Presents several log finders as one, yielding their sources in the order the finders were given.
 */
using System.Collections.Generic;
using System.Linq;

namespace SyreVo.Worker.GatewayLogs.Services.Internal.LogFinders
{
    /// <summary>The sources of several finders, one after the other.</summary>
    internal class CombinedLogFinder : ILogFinder
    {
        private readonly IEnumerable<ILogFinder> _logFinders;

        public CombinedLogFinder(IEnumerable<ILogFinder> logFinders)
        {
            _logFinders = logFinders;
        }

        /// <summary>
        /// This is lazy: each finder is queried only when enumeration reaches it, and again on
        /// every new enumeration.
        /// </summary>
        public IEnumerable<ILogSource> EnumerateSources() => _logFinders.SelectMany(finder => finder.EnumerateSources());
    }
}
