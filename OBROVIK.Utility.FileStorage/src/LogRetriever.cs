using System.Collections.Generic;
using System.IO;
using System.Linq;
using OBROVIK.Utility.FileStorage.Models;

namespace OBROVIK.Utility.FileStorage
{
    /// <summary>
    /// Reads the log files the processes write to the "log" folder of the working directory (OBROVIK.Utility.Common.Log.Logger).
    /// </summary>
    public class LogRetriever : ILogRetriever
    {
        private readonly string logFolder = Path.Combine(Directory.GetCurrentDirectory(), "log");

        public IEnumerable<LogFile> GetLogs(int? lastN)
        {
            if (!Directory.Exists(logFolder))
            {
                return new List<LogFile>();
            }

            IEnumerable<FileInfo> files = new DirectoryInfo(logFolder).GetFiles("*.log").OrderByDescending(f => f.LastWriteTimeUtc);
            if (lastN.HasValue)
            {
                files = files.Take(lastN.Value);
            }
            return files.Select(f => new LogFile { Name = f.Name, Stream = Read(f.FullName) }).ToList();
        }

        /// <summary>
        /// A copy of the file in memory; the file may still be open for writing by the logger.
        /// </summary>
        private static Stream Read(string path)
        {
            var copy = new MemoryStream();
            using (var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                file.CopyTo(copy);
            }
            copy.Position = 0;
            return copy;
        }
    }
}
