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

        /// <summary>Logs a device counter that looks wrong: the stored and the new value and why.</summary>
        public static void DistinguishableCounterLogging(this ILogger logger, string deviceId, string name, long? dbValue = null, long? newValue = null, string reason = null, string output = null)
        {
            logger?.LogWarning("[COUNTER] {DeviceId} {Name}: db {DbValue}, new {NewValue}, {Reason} {Output}", deviceId, name, dbValue, newValue, reason, output);
        }
    }
}
