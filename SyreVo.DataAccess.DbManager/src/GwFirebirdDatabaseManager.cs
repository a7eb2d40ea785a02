/*
 * Extends the base Firebird manager so that one database carries a second, project-level version
 * beside the base version, keyed "GW" and stored under project id 1. Reading, initializing,
 * checking and migrating each run the base step first, then the same step for the project. The
 * project's scripts come from embedded resources in this assembly under the migration folder path.
 */
using OBROVIK.DataAccess.DbManager;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.Resources;
using System.Collections.Generic;
using System.Data.Common;

namespace SyreVo.DataAccess.DbManager
{
	public class GwFirebirdDatabaseManager : FirebirdDatabaseManager
	{
		/// <summary>
		/// The constructor is internal, so instances are created only inside this assembly, such as
		/// by the factory.
		/// </summary>
		internal GwFirebirdDatabaseManager(DatabaseSettings dbSettings) : base(dbSettings)
		{ }

		#region constants & fields

		private const string projectKey = "GW";
		private const int projectId = 1;

		private EmbeddedResourceManager _resourceManager = new EmbeddedResourceManager(typeof(GwFirebirdDatabaseManager).Assembly);
		private static readonly string pathMigrationFolder = "Scripts.Firebird.Migration";

		#endregion



		#region properties

		protected override string DefaultDatabaseName => "gwdb";

		protected override List<string> PreviousDatabaseNames => null;

		#endregion



		public override DbVersion GetDatabaseVersion()
		{
			DbVersion dbVersion = base.GetDatabaseVersion();

			string projectVersion = base.GetDbVersionByProjectVersionId(projectId);

			// A blank project version leaves the GW entry out, and a non-numeric one makes
			// int.Parse throw FormatException.
			if (!string.IsNullOrWhiteSpace(projectVersion))
			{
				dbVersion.Add(projectKey, int.Parse(projectVersion));
			}

			return dbVersion;
		}

		protected override void SetInitialDatabaseVersion(DbConnection connection)
		{
			base.SetInitialDatabaseVersion(connection);

			base.SetInitialDbVersionByProjectVersionId(connection, projectId);
		}

		public override bool IsNeedMigrations(DbVersion version)
		{
			return base.IsNeedMigrations(version)
				   || base.IsNeedMigrations(version[projectKey], pathMigrationFolder, _resourceManager);
		}

		public override void OnStartupDbValuesUpdate()
		{
			base.OnStartupDbValuesUpdate();
		}

		/// <summary>
		/// Base migrations run first, then the project scripts, starting from the version stored
		/// under the GW key and written under project id 1.
		/// </summary>
		protected override void MigrateDatabase(DbVersion version, DbConnection connection)
		{
			base.MigrateDatabase(version, connection);

			base.MigrateDatabase(connection, version[projectKey], pathMigrationFolder, _resourceManager, projectId);
		}
	}
}
