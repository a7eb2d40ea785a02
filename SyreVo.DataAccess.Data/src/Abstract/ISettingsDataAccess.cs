using SyreVo.Utility.DomainModel.Settings;
using System.Threading.Tasks;

namespace SyreVo.DataAccess.Data.Abstract
{
    /// <summary>
    /// Defines the user settings access methods.
    /// </summary>
    public interface ISettingsDataAccess
    {
        /// <summary>
        /// Gets the user settings.
        /// </summary>
        /// <param name="login">The login of user.</param>
        /// <returns>The user settings for user.</returns>
        Task<UserSettingsResponse> GetUserSettings(string login);

        /// <summary>
        /// Saves the user settings.
        /// </summary>
        /// <param name="request">The user settings request to save.</param>
        /// <param name="login">The login of user.</param>
        Task SaveUserSettings(UserSettingsRequest request, string login);
    }
}
