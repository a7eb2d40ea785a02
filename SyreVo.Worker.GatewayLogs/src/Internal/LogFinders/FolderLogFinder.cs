/*
 * Finds log files anywhere under a directory tree, optionally limited to given extensions. It
 * keeps only files written within a recent period and wraps each one as a FileLogSource. A missing
 * directory yields an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using SyreVo.Worker.GatewayLogs.Services.Internal.LogSources;

namespace SyreVo.Worker.GatewayLogs.Services.Internal.LogFinders
{
    public class FolderLogFinder : ILogFinder
    {
        private readonly TimeSpan _period;
        private readonly string _directory;
        private readonly IReadOnlyCollection<string> _extensions;

        public FolderLogFinder(TimeSpan period, string directory, IReadOnlyCollection<string> extensions = null)
        {
            _period = period;
            _directory = directory;
            _extensions = extensions;
        }

        public IEnumerable<ILogSource> EnumerateSources()
        {
            var sourceDirectory = new DirectoryInfo(_directory);
            if (!sourceDirectory.Exists)
                return Enumerable.Empty<ILogSource>();

            IEnumerable<FileInfo> files = sourceDirectory.GetFiles("*", SearchOption.AllDirectories);
            // A null or empty extension list means no extension filter. Matching ignores case and
            // compares FileInfo.Extension, which includes the leading dot.
            if (_extensions?.Count > 0)
                files = files.Where(file => _extensions.Contains(file.Extension, StringComparer.OrdinalIgnoreCase));

            // The cutoff is local time minus the period, compared with the file's local
            // LastWriteTime.
            var now = DateTime.Now;
            var from = now.Subtract(_period);
            return files
                .Where(file => file.LastWriteTime >= from)
                .Select(file => new FileLogSource(file));
        }
    }
}
