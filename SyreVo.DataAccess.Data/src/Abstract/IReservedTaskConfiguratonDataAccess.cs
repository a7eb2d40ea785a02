using SyreVo.Utility.DomainModel.ReservedTasks;

namespace SyreVo.DataAccess.Data.Abstract
{
    /// <summary>
    /// Defines methods to access the configuration of reserved tasks.
    /// </summary>
    public interface IReservedTaskConfiguratonDataAccess
    {
        /// <summary>
        /// Gets the configuration.
        /// </summary>
        ReservedTaskConfiguration GetConfiguration();

        /// <summary>
        /// Saves the configuration.
        /// </summary>
        void SaveConfiguration(ReservedTaskConfiguration configuration);
    }
}
