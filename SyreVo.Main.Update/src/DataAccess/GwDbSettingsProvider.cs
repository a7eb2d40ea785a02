/*
 * Reads the updater's settings from the gateway's Firebird database and writes its audit entries.
 * Each call opens a fresh connection from GwDbConnectionFirebird and closes it when the call ends.
 * The auto-upgrade flag is a JSON value in GatewayProperties, the registration comes from the
 * first Gateway row, and the optional proxy comes from the first GatewayExternalProxy row.
 */
using System;

using FirebirdSql.Data.FirebirdClient;
using Newtonsoft.Json;

using OBROVIK.Utility.Common.Security;
using SyreVo.Main.Update.DataAccess.Abstract;
using SyreVo.Main.Update.Helpers.Models;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Main.Update.DataAccess
{
	/// <summary>
	/// Reads the gateway's DORDALIX registration and auto-upgrade setting from the GW database.
	/// </summary>
	internal class GwDbSettingsProvider : ISettingsProvider
	{
		private const string AutoUpgradeSettingKey = "AutoUpgradeSetting";

		private const string GetGatewayPropertyQuery = "SELECT \"value\" FROM \"GatewayProperties\" WHERE \"ID\" = @Id";

		private const string GetGatewayQuery = "SELECT \"gateway_agent_id\", \"device_rest_url\", \"refresh_token\" FROM \"Gateway\"";

		private const string GetProxyQuery = "SELECT \"proxy_connection_type\", \"host_name\", \"port\", \"user_name\", \"password\" FROM \"GatewayExternalProxy\"";

		/// <summary>
		/// All five values go in as parameters, filled by WriteAuditEvent.
		/// </summary>
		private const string InsertAuditLogQuery = "INSERT INTO \"AuditLog\"(\"event_type\", \"outcome\", \"user_name\", \"description\", \"timestamp\") " +
		                                           "VALUES(@eventType, @outcome, @userName, @description, @timestamp)";

		private readonly GwDbConnectionFirebird _db;

		public GwDbSettingsProvider(GwDbConnectionFirebird db)
		{
			_db = db;
		}

		/// <summary>
		/// On unless the stored setting says Off (the gateway's default is On).
		/// </summary>
		public bool IsAutoUpgradeEnabled()
		{
			using (var connection = _db.Open())
			using (var cmd = new FbCommand(GetGatewayPropertyQuery, connection))
			{
				cmd.Parameters.AddWithValue("Id", AutoUpgradeSettingKey);
				// ExecuteScalar gives null when no row matches, and the as cast also gives null
				// for a non-string value; both lead to the default below.
				var json = cmd.ExecuteScalar() as string;
				if (string.IsNullOrEmpty(json))
				{
					return true;
				}
				// Once a value is stored, only an AutoUpgrade of On returns true.
				return JsonConvert.DeserializeObject<AutoUpgradeSetting>(json).AutoUpgrade == OnOffType.On;
			}
		}

		public DordalixSettings GetDordalixSettings()
		{
			using (var connection = _db.Open())
			{
				var settings = new DordalixSettings();
				using (var cmd = new FbCommand(GetGatewayQuery, connection))
				using (var reader = cmd.ExecuteReader())
				{
					// Only the first row is read; with no row the gateway counts as unregistered,
					// and the call fails instead of returning partial settings.
					if (!reader.Read())
					{
						throw new InvalidOperationException("The gateway is not registered with DORDALIX");
					}
					settings.AgentId      = reader.GetString(0);
					settings.Url          = reader.GetString(1);
					settings.RefreshToken = reader.GetString(2);
				}

				// The same connection is reused for the second query, after the first reader has
				// been disposed.
				using (var cmd = new FbCommand(GetProxyQuery, connection))
				using (var reader = cmd.ExecuteReader())
				{
					// With no proxy row, ProxyType keeps its default enum value and Proxy stays
					// null.
					if (reader.Read())
					{
						settings.ProxyType = (DORDALIXConnectionType)reader.GetInt32(0);
						// Proxy details are read only for a non-direct type; NULL columns become
						// null, or 0 for the port, and the stored password is decrypted before
						// use.
						if (settings.ProxyType != DORDALIXConnectionType.DIRECT_CONNECTION)
						{
							settings.Proxy = new DordalixProxy
							{
								Host     = reader.IsDBNull(1) ? null : reader.GetString(1),
								Port     = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
								User     = reader.IsDBNull(3) ? null : reader.GetString(3),
								Password = reader.IsDBNull(4) ? null : EncryptWithRijndaelAlgorithm.Instance.Decrypt(reader.GetString(4))
							};
						}
					}
				}
				return settings;
			}
		}

		public void WriteAuditEvent(EventType eventType, Outcome outcome, string description)
		{
			using (var connection = _db.Open())
			using (var cmd = new FbCommand(InsertAuditLogQuery, connection))
			{
				cmd.Parameters.AddWithValue("eventType", (int)eventType);
				cmd.Parameters.AddWithValue("outcome", (int)outcome);
				// Every audit row from the updater carries this fixed user name.
				cmd.Parameters.AddWithValue("userName", "internal_call");
				cmd.Parameters.AddWithValue("description", description);
				// Stored in UTC.
				cmd.Parameters.AddWithValue("timestamp", DateTime.UtcNow);
				cmd.ExecuteNonQuery();
			}
		}
	}
}
