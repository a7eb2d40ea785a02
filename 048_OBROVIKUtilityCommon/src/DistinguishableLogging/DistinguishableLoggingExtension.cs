using Microsoft.Extensions.Logging;

namespace OBROVIK.Utility.Common.DistinguishableLogging
{
    /// <summary>
    /// Log entries that stand out from the rest by a tag, so that one kind of traffic can be followed in the logs.
    /// </summary>
    public static class DistinguishableLoggingExtension
    {
        /// <summary>Logs an event of the traffic with DORDALIX.</summary>
        public static void DistinguishableDordalixLogging(this ILogger logger, string message, string details = null)
        {
            logger?.LogInformation(string.IsNullOrEmpty(details) ? "[DORDALIX] {Message}" : "[DORDALIX] {Message} {Details}", message, details);
        }
    }
}
