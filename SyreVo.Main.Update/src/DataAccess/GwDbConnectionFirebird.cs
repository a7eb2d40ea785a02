using System.IO;

using FirebirdSql.Data.FirebirdClient;
using Newtonsoft.Json;

using OBROVIK.Utility.DomainModel.SystemConfiguration;
using SyreVo.DataAccess.DbManager;
using SyreVo.Main.Update.DataAccess.Models;

namespace SyreVo.Main.Update.DataAccess
{
	internal class GwDbConnectionFirebird
	{
		/// <summary>
		/// The database settings of the Master and Replica, relative to the lib folder the Update program runs in.
		/// </summary>
		private const string DatabaseConfiguration = "../conf/DatabaseConfiguration.json";

		private readonly GwDbFirebirdConfig _config;

		public GwDbConnectionFirebird(GwDbFirebirdConfig config)
		{
			_config = config;
		}

		public FbConnection Open()
		{
			var connection = new FbConnection(GetConnectionString());
			connection.Open();
			return connection;
		}

		private string GetConnectionString()
		{
			if (File.Exists(_config.FbDll))
			{
				// the install's embedded Firebird (Windows)
				return new FbConnectionStringBuilder
				{
					ServerType    = FbServerType.Embedded,
					ClientLibrary = _config.FbDll,
					DataSource    = _config.Host,
					Port          = _config.Port,
					Database      = Path.GetFullPath(_config.DbPath),
					UserID        = _config.User,
					Password      = _config.Pass,
					Dialect       = 3,
					Charset       = "NONE"
				}.ToString();
			}

			// no embedded client: the Firebird server that the gateway's DB manager opens, with the settings the processes use
			var settings = JsonConvert.DeserializeObject<DatabaseSettings>(File.ReadAllText(DatabaseConfiguration));
			return new GwDatabaseManagerFactory().CreateManager(settings).GetConnectionString();
		}
	}
}
