/*
 * Builds parameter arrays for the user settings queries; the names login and devices_per_page
 * match the @login and @devices_per_page placeholders in those queries.
 */
using OBROVIK.DataAccess.DbController.Controller;
using System.Data;

namespace SyreVo.DataAccess.Data.Settings.Helpers
{
    internal class SettingsParamsHelper
    {
        /// <summary>
        /// Used for the read query, which filters only by login.
        /// </summary>
        internal static IDbDataParameter[] GetParams(IDbController dbController, string login)
        {
            return new IDbDataParameter[] {
                dbController.CreateParameter("login", login)
                };
        }

        internal static IDbDataParameter[] GetParams(IDbController dbController, string login, int devicesPerPage)
        {
            return new IDbDataParameter[] {
                dbController.CreateParameter("login", login),
                dbController.CreateParameter("devices_per_page", devicesPerPage)
                };
        }
    }
}
