/*
 * Fluent extension methods that wrap a finder, or a set of finders, in the secure-mode, combined
 * or priority decorators, so a finder pipeline can be built by chaining.
 */
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using SyreVo.Worker.GatewayLogs.Services.Internal.LogFinders;

namespace SyreVo.Worker.GatewayLogs.Services.Internal.LogFinders
{
    public static class LogFindersExtensions
    {
        public static ILogFinder DecorateAsSecureFinder(this ILogFinder logFinder) =>
            new SecureModeLogFinderDecorator(logFinder);

        public static ILogFinder DecorateAsCombinedLogFinder(this IEnumerable<ILogFinder> logFinders) =>
            new CombinedLogFinder(logFinders);

        /// <summary>
        /// Ordering by priority, then newest first, is applied only when the result is enumerated.
        /// </summary>
        public static ILogFinder DecorateAsPriorityLogFinder(this ILogFinder logFinder, ILogPrioritizer logPrioritizer) =>
            new PriorityLogFinderDecorator(logFinder, logPrioritizer);

    }
}
