/*
 * Reads and saves a user's devices-per-page setting in the User table, keyed by login. Each call
 * opens its own controller from the inherited settings and connection string, builds parameters
 * with SettingsParamsHelper and runs a query from SettingsQueries. The using block disposes the
 * controller before the method returns.
 */
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.Settings.Helpers;
using SyreVo.Utility.DomainModel.Settings;
using System.Threading.Tasks;

namespace SyreVo.DataAccess.Data.Settings
{
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(ISettingsDataAccess))]
    public class SettingsDataAccess : BaseDataAccess, ISettingsDataAccess
    {
        public async Task<UserSettingsResponse> GetUserSettings(string login)
        {
            UserSettingsResponse settings = new UserSettingsResponse();

            using (var dbController = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = SettingsParamsHelper.GetParams(dbController, login);

                // The converter returns 1 when no User row matches the login, so an unknown login
                // yields DevicesPerPage of 1. The long value is cast to int.
                settings.DevicesPerPage = (int)dbController.Select(SettingsQueries.GetSettings, parameters, SettingsConvertor.Count);
            }

            return settings;
        }

        public async Task SaveUserSettings(UserSettingsRequest request, string login)
        {
            using (var dbController = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameters = SettingsParamsHelper.GetParams(dbController, login, request.DevicesPerPage);

                dbController.ExecuteNonQuery(SettingsQueries.SetSettings, parameters);
            }
        }
    }
}
