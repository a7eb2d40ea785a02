/*
 * Filters an inner finder's sources lazily, dropping any whose name contains "SavedDiscovery" in
 * any letter case. Every other source passes through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVo.Worker.GatewayLogs.Services.Internal.LogFinders
{
    internal class SecureModeLogFinderDecorator : ILogFinder
    {
        private readonly ILogFinder _logFinder;

        public SecureModeLogFinderDecorator(ILogFinder logFinder)
        {
            _logFinder = logFinder;
        }

        public IEnumerable<ILogSource> EnumerateSources() =>
            _logFinder.EnumerateSources()
                .Where(source =>
                    source.Name.IndexOf("SavedDiscovery", StringComparison.OrdinalIgnoreCase) < 0);
    }
}
