using System;

namespace SyreVo.Main.Update.Helpers.Models
{
	/// <summary>
	/// The versions of a package manifest (conf/PackageManifest.json), as System.Version values.
	/// </summary>
	internal class PackageManifestVersions
	{
		public Version Version { get; set; }

		public Version GWManager { get; set; }

		public Version Recovery { get; set; }

		public Version Master { get; set; }

		public Version Replica { get; set; }

		/// <summary>
		/// UTC
		/// </summary>
		public DateTime? UpdateTimestamp { get; set; }
	}
}
