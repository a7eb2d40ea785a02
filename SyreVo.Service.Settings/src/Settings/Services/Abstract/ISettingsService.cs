using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;
using SyreVo.Utility.DomainModel.Settings;
using System.Threading.Tasks;

namespace SyreVo.Service.Settings.Services.Abstract
{
    /// <summary>
    /// settings (user's and gw)
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// get gw user settigns
        /// </summary>
        /// <param name="login">name of user</param>
        /// <returns>settigs of user</returns>
        Task<UserSettingsResponse> GetUserSettings(string login);

        /// <summary>
        /// save gw user settings
        /// </summary>
        /// <param name="request">settings of user</param>
        /// <param name="login">name of user</param>
        /// <returns>task</returns>
        Task SaveUserSettings(UserSettingsRequest request, string login);


        /// <summary>
        /// get device connection settings
        /// </summary>
        /// <returns>device connection settings instance</returns>
        DeviceConnectionModeSettings GetDeviceConnectionModeSettings();
        /// <summary>
        /// save device connection settings
        /// </summary>
        /// <param name="settings">device connection settings instance</param>
        void SetDeviceConnectionModeSettings(DeviceConnectionModeSettings settings);
    }
}
