using OBROVIK.DataAccess.Data.System;
using OBROVIK.Utility.DomainModel.SystemConfiguration;

namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// System information of this instance and its external proxy.
    /// </summary>
    public interface ISystemDataAccess
    {
        SystemInformation GetSystemInformation();

        ExternalProxySettings GetProxySettings();

        /// <summary>
        /// Stores the id of this instance in the system information row.
        /// </summary>
        void SetInstanceId(string instanceId);
    }
}
