using System.Linq;
using System.Runtime.CompilerServices;
using OBROVIK.DataAccess.Data.Common.Model;
using SyreVo.DataAccess.Data.ReservedTasks;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Extensions
{
    /// <summary>
    /// Reserved task extensions.
    /// </summary>
    public static class ReservedTaskExtensions
    {
        /// <summary>
        /// Gets the devices identifier.
        /// </summary>
        /// <returns>Device ids.</returns>
        /// <param name="reservedTask">Reserved task.</param>
        public static string[] GetDevicesId(this ReservedTask reservedTask)
        {
            return reservedTask.Request?.Id?.ToArray() ?? new string[0];
        }

        /// <summary>
        /// Determines whether this instance has auto firmware upgrade preprinting task.
        /// </summary>
        /// <returns><c>true</c> if this instance has auto firmware upgrade preprinting task; otherwise, <c>false</c>.</returns>
        /// <param name="reservedTask">Reserved task.</param>
        public static bool HasAutoFirmwareUpgradePreprintingTask(this ReservedTask reservedTask)
        {
            return reservedTask.Request?.ReservedTaskOperation?.FwUpgradeTa?.PreprintDownloadUrl?.Length > 0;
        }

    }
}
