/*
 * Proxy endpoint and credentials read from the database; the password is held already decrypted.
 */
namespace SyreVo.Main.Update.Helpers.Models
{
	internal class DordalixProxy
	{
		public string Host { get; set; }

		public int Port { get; set; }

		public string User { get; set; }

		public string Password { get; set; }
	}
}
