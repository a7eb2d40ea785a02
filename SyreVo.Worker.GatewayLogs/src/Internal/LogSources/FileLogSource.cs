/*
 * Exposes one file on disk as a log source with its name, last write time and a read stream.
 */
using System;
using System.IO;

namespace SyreVo.Worker.GatewayLogs.Services.Internal.LogSources
{
    /// <summary>A log file on disk.</summary>
    public class FileLogSource : ILogSource
    {
        private readonly FileInfo _file;

        public FileLogSource(FileInfo file)
        {
            _file = file;
        }

        public string Name => _file.Name;

        public DateTime SavedDateTime => _file.LastWriteTime;

        /// <summary>
        /// ReadWrite and Delete sharing let the file be read while another handle writes to or
        /// deletes it; the caller disposes the stream.
        /// </summary>
        public Stream GetStream() => new FileStream(_file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
    }
}
