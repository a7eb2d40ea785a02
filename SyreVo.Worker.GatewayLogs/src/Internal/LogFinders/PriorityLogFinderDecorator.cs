/*
 * Reorders an inner finder's sources by descending prioritizer score, breaking ties by newest
 * SavedDateTime first. Sorting buffers the whole inner sequence on first enumeration and calls the
 * prioritizer once per source.
 */
using System.Collections.Generic;
using System.Linq;

namespace SyreVo.Worker.GatewayLogs.Services.Internal.LogFinders
{
    public class PriorityLogFinderDecorator : ILogFinder
    {
        private readonly ILogFinder _finder;
        private readonly ILogPrioritizer _logPrioritizer;

        public PriorityLogFinderDecorator(ILogFinder finder, ILogPrioritizer logPrioritizer)
        {
            _finder = finder;
            _logPrioritizer = logPrioritizer;
        }

        public IEnumerable<ILogSource> EnumerateSources() =>
            _finder.EnumerateSources()
                .OrderByDescending(source => _logPrioritizer.GetPriority(source))
                .ThenByDescending(source => source.SavedDateTime);
    }
}
