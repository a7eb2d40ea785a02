using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Main.Update.Helpers.Models
{
	/// <summary>
	/// What the gateway stored at its registration with DORDALIX.
	/// </summary>
	internal class DordalixSettings
	{
		public string Url { get; set; }

		public string AgentId { get; set; }

		public string RefreshToken { get; set; }

		public DORDALIXConnectionType ProxyType { get; set; }

		/// <summary>
		/// Null for a direct connection.
		/// </summary>
		public DordalixProxy Proxy { get; set; }
	}
}
