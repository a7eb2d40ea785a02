/*
 * Holds settings route segments; the file-save segment spans three path levels instead of one.
 */
namespace SyreVo.Utility.Communication.Routes
{
    public class SettingsRoute
    {
        public const string MainRoute = "settings";
        public const string UserSettings = "user";
        public const string ConnectionMode = "connection-mode";
        
        public const string RegistrationSettingSaveFile = "registration-settings/file/save";
    }
}
