namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// Key/value store of system configuration values (JSON), table "SystemConfiguration".
    /// </summary>
    public interface ISystemConfigurationDataAccess
    {
        /// <summary>
        /// Gets the value stored under the key, or default when the key is absent.
        /// </summary>
        T GetValue<T>(string key);

        /// <summary>
        /// Stores the value under the key.
        /// </summary>
        void SetValue(string key, object value);
    }
}
