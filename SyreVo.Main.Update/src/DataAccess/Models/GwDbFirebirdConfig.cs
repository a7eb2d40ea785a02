namespace SyreVo.Main.Update.DataAccess.Models
{
	internal class GwDbFirebirdConfig
	{
		/// <summary>
		/// Firebird embedded client library of the install (Windows).
		/// </summary>
		public string FbDll { get; set; }

		public string Host { get; set; }

		public int Port { get; set; }

		public string DbPath { get; set; }

		public string User { get; set; }

		public string Pass { get; set; }
	}
}
