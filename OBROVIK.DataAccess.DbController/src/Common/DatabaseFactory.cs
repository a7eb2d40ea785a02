using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.Utility.DomainModel.SystemConfiguration;

namespace OBROVIK.DataAccess.DbController.Common
{
    /// <summary>
    /// Creates the controller for the configured database.
    /// </summary>
    public static class DatabaseFactory
    {
        public static IDbController CreateController(DatabaseSettings settings, string connectionString)
        {
            return new FirebirdDbController(connectionString);
        }
    }
}
