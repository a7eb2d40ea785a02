/*
 * Picks a database manager from the settings' database type. Both Firebird variants get a
 * GwFirebirdDatabaseManager, while Undefined and any other type throw InvalidOperationException.
 */
using OBROVIK.DataAccess.DbManager.Abstract;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using System;

namespace SyreVo.DataAccess.DbManager
{
	public class GwDatabaseManagerFactory : IDatabaseManagerFactory
	{
		public virtual IDatabaseManager CreateManager(DatabaseSettings dbSettings)
		{
			switch (dbSettings.DatabaseType)
			{
				// Undefined gets its own message, separate from the default case for unsupported
				// types.
				case DatabaseType.Undefined:
					throw new InvalidOperationException("The database manager could not be created for the undefined database type.");

				case DatabaseType.Firebird:
				case DatabaseType.FirebirdEmbedded:
					return new GwFirebirdDatabaseManager(dbSettings);

				default:
					throw new InvalidOperationException($"The database manager could not be created for the unsupported database type: {dbSettings.DatabaseType}");
			}
		}
	}
}
