/*
 * Holds the SQL that reads and updates the devices_per_page column of a User row, matched by
 * login.
 */
namespace SyreVo.DataAccess.Data.Settings.Helpers
{
    internal class SettingsQueries
    {
        public const string GetSettings = @"SELECT ""devices_per_page"" FROM ""User"" WHERE ""login""=@login";
        public const string SetSettings = @"UPDATE ""User"" SET ""devices_per_page"" = @devices_per_page WHERE ""login""=@login";
    }
}
