using System;
using System.Collections.Generic;

namespace SyreVo.Main.Update.Helpers.Abstract
{
	internal interface IFileService
	{
		string GetFileText(string path);

		/// <summary>
		/// True when a file or a folder exists at the path.
		/// </summary>
		bool Exists(string path);

		/// <summary>
		/// Sets the manifest's updateTimestamp (UTC); null means now.
		/// </summary>
		void UpdateManifestTimestamp(string manifestPath, DateTime? timestamp);

		void Extract(string archive, string folder);

		/// <summary>
		/// Deletes a file, or a folder with all it holds.
		/// </summary>
		void Delete(string path);

		void WriteFile(string path, string text);

		/// <summary>
		/// Paths of all files under the folder, relative to it, with '/' between folders.
		/// </summary>
		IEnumerable<string> GetRelativeFiles(string folder);

		void Copy(string source, string destination);
	}
}
