/*
 * Writes each message as a timestamped line to the console and appends it to a log file.
 */
using System;
using System.IO;

using SyreVo.Main.Update.Helpers.Abstract;

namespace SyreVo.Main.Update.Helpers
{
	internal class FileLogger : ILogger
	{
		private readonly string _path;

		public FileLogger(string path)
		{
			_path = path;
		}

		public void Write(string message)
		{
			// Uses local time, not UTC, with milliseconds.
			var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {message}";
			Console.WriteLine(line);
			try
			{
				// Creates the log folder on demand; a relative path resolves against the working
				// directory.
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
				File.AppendAllText(_path, line + Environment.NewLine);
			}
			catch (Exception e)
			{
				// A file error is only reported on the console and does not reach the caller.
				Console.WriteLine("Log file not written: " + e.Message);
			}
		}
	}
}
