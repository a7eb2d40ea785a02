/*
 * Carries out the updater's file operations on the local disk: reading and writing text, checking
 * and deleting files or folders, listing and copying files, stamping the manifest, and unpacking
 * archives by running 7za as a child process. Relative paths resolve against the process's working
 * directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using SyreVo.Main.Update.Helpers.Abstract;

namespace SyreVo.Main.Update.Helpers
{
	internal class FileService : IFileService
	{
		/// <summary>
		/// ManifestHelper parses updateTimestamp with this same format; it has seconds precision
		/// and no zone.
		/// </summary>
		public const string TimestampFormat = "yyyy-MM-dd HH:mm:ss";

		private readonly string _sevenZipPath;

		/// <param name="sevenZipPath">7za shipped with the install; where it is absent, 7za is taken from the PATH (Debian: p7zip-full).</param>
		public FileService(string sevenZipPath)
		{
			// With no file at the given path only the bare name is kept, so ../util/7za.exe
			// becomes 7za and Process.Start looks it up on the PATH.
			_sevenZipPath = File.Exists(sevenZipPath) ? Path.GetFullPath(sevenZipPath) : Path.GetFileNameWithoutExtension(sevenZipPath);
		}

		public string GetFileText(string path)
		{
			return File.ReadAllText(path);
		}

		public bool Exists(string path)
		{
			return File.Exists(path) || Directory.Exists(path);
		}

		public void UpdateManifestTimestamp(string manifestPath, DateTime? timestamp)
		{
			var manifest = JObject.Parse(File.ReadAllText(manifestPath));
			// Writes the time in UTC, keeps every other manifest field, and rewrites the file
			// indented.
			manifest["updateTimestamp"] = (timestamp ?? DateTime.UtcNow).ToString(TimestampFormat);
			File.WriteAllText(manifestPath, manifest.ToString(Formatting.Indented));
		}

		public void Extract(string archive, string folder)
		{
			var startInfo = new ProcessStartInfo(_sevenZipPath) { UseShellExecute = false, RedirectStandardOutput = true };
			// x extracts with full paths, -o sets the output folder with no space after it, and
			// -aoa overwrites existing files without asking.
			startInfo.ArgumentList.Add("x");
			startInfo.ArgumentList.Add(archive);
			startInfo.ArgumentList.Add("-o" + folder);
			startInfo.ArgumentList.Add("-aoa");
			using (var process = Process.Start(startInfo))
			{
				// Standard output is redirected, so it is drained to keep the child from blocking
				// on a full pipe.
				process.StandardOutput.ReadToEnd();
				// Waits up to 10 minutes (600000 ms); past that the process is killed and the call
				// throws.
				if (!process.WaitForExit((int)TimeSpan.FromMinutes(10).TotalMilliseconds))
				{
					process.Kill();
					throw new Exception("7za did not extract the package within 10 minutes");
				}
				// Any non-zero exit code from 7za counts as failure.
				if (process.ExitCode != 0)
				{
					throw new Exception($"7za failed to extract {archive}, exit code {process.ExitCode}");
				}
			}
		}

		public void Delete(string path)
		{
			// A folder is deleted with its contents; a path that does not exist is ignored.
			if (Directory.Exists(path))
			{
				Directory.Delete(path, true);
			}
			else if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		public void WriteFile(string path, string text)
		{
			File.WriteAllText(path, text);
		}

		public IEnumerable<string> GetRelativeFiles(string folder)
		{
			// For example, folder/a/b.txt becomes a/b.txt on every platform.
			return Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
			                .Select(file => Path.GetRelativePath(folder, file).Replace(Path.DirectorySeparatorChar, '/'));
		}

		public void Copy(string source, string destination)
		{
			// Creates the destination folder first; an existing file is overwritten.
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destination)));
			File.Copy(source, destination, true);
		}
	}
}
