namespace OBROVIK.DataAccess.DbManager.Abstract
{
    using OBROVIK.Utility.DomainModel.SystemConfiguration;

    /// <summary>
    /// Contains method for creation database manager of specific type.
    /// </summary>
    public interface IDatabaseManagerFactory
    {
        /// <summary>
        /// Creates delegate by specified parameters.
        /// </summary>
        /// <param name="dbSettings">Database settings.</param>
        /// <returns>Instance of <see cref="IDatabaseManager"/>.</returns>
        IDatabaseManager CreateManager(DatabaseSettings dbSettings);
    }
}
