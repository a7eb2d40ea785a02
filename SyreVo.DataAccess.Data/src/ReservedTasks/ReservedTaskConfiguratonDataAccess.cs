/*
 * Keeps the reserved-task configuration as one value in the system configuration store, under a
 * fixed key. When nothing is stored yet, reading writes a default with IsEnabled set to true back
 * to the store and returns it, so later reads find a stored value.
 */
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.DomainModel.ReservedTasks;

namespace SyreVo.DataAccess.Data.ReservedTasks
{
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(IReservedTaskConfiguratonDataAccess))]
    public class ReservedTaskConfiguratonDataAccess : IReservedTaskConfiguratonDataAccess
    {
        private readonly ISystemConfigurationDataAccess dataAccess;

        public ReservedTaskConfiguratonDataAccess(ISystemConfigurationDataAccess dataAccess)
        {
            this.dataAccess = dataAccess;
        }

        public ReservedTaskConfiguration GetConfiguration()
        {
            var configuration = dataAccess.GetValue<ReservedTaskConfiguration>(Constants.ConfigurationKey);
            // A null result means no value exists under the key yet. In that case the fallback
            // returns the same shared static default instance on every call, after saving it.
            if (configuration == null)
            {
                configuration = Constants.DefaultConfiguration;
                SaveConfiguration(configuration);
            }
            return configuration;
        }

        public void SaveConfiguration(ReservedTaskConfiguration configuration)
        {
            dataAccess.SetValue(Constants.ConfigurationKey, configuration);
        }

        private static class Constants
        {
            public const string ConfigurationKey = "reserved_tasks";
            public static readonly ReservedTaskConfiguration DefaultConfiguration = new ReservedTaskConfiguration
            {
                IsEnabled = true
            };
        }
    }
}
