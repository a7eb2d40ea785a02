/*
 * Turns a package manifest's JSON into typed versions. Each kind of bad input becomes a
 * FormatException naming the manifest and, for a version, its key and value. Every version field
 * must parse; the timestamp is optional.
 */
using System;
using System.Globalization;

using Newtonsoft.Json;

using SyreVo.Main.Update.Helpers.Models;
using SyreVo.Utility.DomainModel.Gateway;

namespace SyreVo.Main.Update.Helpers
{
	internal static class ManifestHelper
	{
		/// <summary>
		/// Reads a package manifest; name tells which one in the error message.
		/// </summary>
		public static PackageManifestVersions Parse(string json, string name)
		{
			GatewayPackageVersions manifest;
			try
			{
				// Any deserialization error is wrapped, so callers see a single exception type.
				manifest = JsonConvert.DeserializeObject<GatewayPackageVersions>(json);
			}
			catch (Exception e)
			{
				throw new FormatException($"The {name} is not valid JSON: {e.Message}", e);
			}
			// Empty text or a literal JSON null deserializes to null.
			if (manifest == null)
			{
				throw new FormatException($"The {name} is empty");
			}

			// A missing or empty updateTimestamp gives null; otherwise it must match
			// FileService.TimestampFormat exactly, or ParseExact throws without being wrapped.
			return new PackageManifestVersions
			{
				Version         = ParseVersion(manifest.ManifestVersion, "manifestVersion", name),
				GWManager       = ParseVersion(manifest.GWManagerServiceVersion, "gwManagerServiceVersion", name),
				Recovery        = ParseVersion(manifest.RecoverServiceVersion, "recoveryServiceVersion", name),
				Master          = ParseVersion(manifest.MasterVersion, "masterVersion", name),
				Replica         = ParseVersion(manifest.ReplicaVersion, "replicaVersion", name),
				UpdateTimestamp = string.IsNullOrEmpty(manifest.UpdateTimestamp)
					? (DateTime?)null
					: DateTime.ParseExact(manifest.UpdateTimestamp, FileService.TimestampFormat, CultureInfo.InvariantCulture)
			};
		}

		private static Version ParseVersion(string value, string key, string name)
		{
			Version version;
			// Version.TryParse needs two to four numeric parts; for example, 3.2.1 passes while 3
			// or an empty value fails.
			if (!Version.TryParse(value, out version))
			{
				throw new FormatException($"The {name} has no valid {key}: '{value}'");
			}
			return version;
		}
	}
}
