using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Settings.Services.Abstract;
using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;
using SyreVo.Utility.DomainModel.Settings;
using OBROVIK.DataAccess.Data.Abstract;
using Microsoft.Extensions.Logging;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using OBROVIK.Utility.Ioc;
using IDeviceDataAccess = SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess;

namespace SyreVo.Service.Settings.Services
{
    /// <summary>
    /// settings service implementation
    /// </summary>
    public class SettingsService : ISettingsService
    {
        /// <summary>
        /// settings key is SystemConfigurations table 
        /// </summary>
        private const string RegistrationSettingsKey = "gw-registration-settings";

        /// <summary>
        /// settings dataAccess instance
        /// </summary>
        private ISettingsDataAccess _dataAccess;
        /// <summary>
        /// system configurations table dataAccess instance
        /// </summary>
        private ISystemConfigurationDataAccess _confDataAccess;

        /// <summary>
        /// dataAccess instance for device data
        /// </summary>
        private IDeviceDataAccess _deviceDataAccess => _lazyDeviceDataAccess.Value;

        /// <summary>
        /// logger instance
        /// </summary>
        private ILogger<SettingsService> _log => _lazyLog.Value;
        /// <summary>
        /// lazy ineitalizating deviceDataAccess class instance
        /// </summary>
        private readonly Lazy<IDeviceDataAccess> _lazyDeviceDataAccess = IoC.Instance().GetLazy<IDeviceDataAccess>();
        /// <summary>
        /// lazy ineitalizating logger class instance
        /// </summary>
        private readonly Lazy<ILogger<SettingsService>> _lazyLog = IoC.Instance().GetLazy<ILogger<SettingsService>>();

        /// <summary>
        /// constructor for inject dataAccess instances
        /// </summary>
        /// <param name="dataAccess">settings dataAccess</param>
        /// <param name="confDataAccess">SystemConfigurationDataAccess instance</param>
        public SettingsService(ISettingsDataAccess dataAccess, ISystemConfigurationDataAccess confDataAccess)
        {
            _dataAccess = dataAccess;
            _confDataAccess = confDataAccess;
        }

        /// <summary>
        /// get gw user settigns
        /// </summary>
        /// <param name="login">name of user</param>
        /// <returns>settigs of user</returns>
        public async Task<UserSettingsResponse> GetUserSettings(string login)
        {
            return await _dataAccess.GetUserSettings(login);
        }

        /// <summary>
        /// save gw user settings
        /// </summary>
        /// <param name="request">settings of user</param>
        /// <param name="login">name of user</param>
        /// <returns>task</returns>
        public async Task SaveUserSettings(UserSettingsRequest request, string login)
        {
            await _dataAccess.SaveUserSettings(request, login);
        }

        /// <summary>
        /// save device connection settings
        /// </summary>
        /// <param name="settings">device connection settings instance</param> 
        public void SetDeviceConnectionModeSettings(DeviceConnectionModeSettings settings)
        {
            _confDataAccess.SetValue(RegistrationSettingsKey, settings);
        }
        /// <summary>
        /// get device connection settings
        /// </summary>
        /// <returns>device connection settings instance</returns>
        public DeviceConnectionModeSettings GetDeviceConnectionModeSettings()
        {
            return _confDataAccess.GetValue<DeviceConnectionModeSettings>(RegistrationSettingsKey);
        }
    }
}
