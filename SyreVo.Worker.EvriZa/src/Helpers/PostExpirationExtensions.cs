namespace SyreVo.Worker.EvriZa.Services.Helpers
{
    using System;

    using OBROVIK.Utility.DomainModel.Device;

    /// <summary>
    /// Provides a set of extensions for post expiration check.
    /// </summary>
    public static class PostExpirationExtensions
    {
        /// <summary>
        /// The expire timespan.
        /// </summary>
        private static TimeSpan _expireTimespan = TimeSpan.FromDays(2);

        /// <summary>
        /// Check expiration.
        /// </summary>
        /// <param name="counters">Device counters.</param>
        /// <returns>Expiration flag.</returns>
        public static bool IsExpired(this DeviceCountersGateway counters)
        {
            var countersExpiration = counters.GetUpdateDateTime() + _expireTimespan;

            return DateTime.UtcNow > countersExpiration;
        }

        /// <summary>
        /// Check expiration.
        /// </summary>
        /// <param name="consumables">Device consumables.</param>
        /// <returns>Expiration flag.</returns>
        public static bool IsExpired(this TonersGateway consumables)
        {
            var consumablesExpiration = consumables.GetUpdateDateTime() + _expireTimespan;

            return DateTime.UtcNow > consumablesExpiration;
        }

        /// <summary>
        /// Gets update date time
        /// </summary>
        /// <param name="counters">
        /// The counters.
        /// </param>
        /// <returns>
        /// Update date time.
        /// </returns>
        public static DateTime GetUpdateDateTime(this DeviceCountersGateway counters)
        {
            return counters.Added;
        }

        /// <summary>
        /// Gets update date time
        /// </summary>
        /// <param name="consumables">
        /// The consumables.
        /// </param>
        /// <returns>
        /// Update date time.
        /// </returns>
        public static DateTime GetUpdateDateTime(this TonersGateway consumables)
        {
            return consumables.Added;
        }
    }
}
