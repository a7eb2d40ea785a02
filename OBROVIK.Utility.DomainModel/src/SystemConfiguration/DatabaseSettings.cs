/*
 * Database connection settings: engine type, logical database name, server, optional port, user id
 * and password. PortNumber is null when no port is given. Unset, the engine type is None (0) and
 * the name is GWDB (0).
 */
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;

namespace OBROVIK.Utility.DomainModel.SystemConfiguration
{
    public class DatabaseSettings
    {
        public DatabaseType DatabaseType { get; set; }

        public DatabaseName DatabaseName { get; set; }

        public string Server { get; set; }

        public int? PortNumber { get; set; }

        public string UserID { get; set; }

        public string Password { get; set; }
    }
}
