/*
 * Reads the stored system information and turns it into the identity data the analytics sender
 * needs. The sender factory calls GetIdentityInformation and treats a null result as missing
 * configuration.
 */
using System;
using OBROVIK.Analytics.DataSender.Identity.Abstract;
using OBROVIK.Analytics.DataSender.Identity.Model;
using OBROVIK.DataAccess.Data.Abstract;

namespace OBROVIK.Analytics.DataSender.Identity
{
    public class IdentityProvider : IIdentityProvider
    {
        private const string ObrovikInstanceIdMask = "server_{0}";
        private ISystemDataAccess _systemDataAccess;

        public IdentityProvider(ISystemDataAccess systemDataAccess)
        {
            if (systemDataAccess == null)
            {
                throw new ArgumentNullException(nameof(systemDataAccess));
            }

            _systemDataAccess = systemDataAccess;
        }

        /// <summary>
        /// Returns null rather than a partial object when the record is missing or either id is
        /// null, empty or whitespace, so callers need only one null check.
        /// </summary>
        public IdentityInfo GetIdentityInformation()
        {
            var sysInfo = _systemDataAccess.GetSystemInformation();

            if (sysInfo == null || string.IsNullOrWhiteSpace(sysInfo.InstanceId) || string.IsNullOrWhiteSpace(sysInfo.GATrackingId))
            {
                return null;
            }

            return new IdentityInfo
            {
                InstanceId = sysInfo.InstanceId,
                GATrackingId = sysInfo.GATrackingId
            };
        }
    }
}
