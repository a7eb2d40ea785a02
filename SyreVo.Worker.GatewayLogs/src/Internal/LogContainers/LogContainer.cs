/*
 * Packs log sources into a single zip archive held in a MemoryStream, and rejects any entry whose
 * compressed size exceeds the remaining budget. Each Add first compresses the source into a
 * scratch archive to measure it. It then rewinds the source and writes it to the real archive.
 * RealizeStream closes the writer and returns the rewound stream; any Add after that throws.
 */
using System;
using System.IO;

using OBROVIK.Utility.Common.Compression.Abstract;

namespace SyreVo.Worker.GatewayLogs.Services.Internal.LogContainers
{
    public class LogContainer : ILogContainer, IDisposable
    {
        private readonly IZipService _zipService;
        private readonly IZipWriter _zipWriter;

        private readonly long _totalFreeMemory;
        private readonly MemoryStream _logStream;
        private bool _streamRealized;

        public LogContainer(IZipService zipService, long maxSize)
        {
            _zipService = zipService;
            // Keeps a 5% margin. For example, a maxSize of 1,000,000 gives a budget of 1,000,000 -
            // 50,000 = 950,000 bytes.
            _totalFreeMemory = maxSize - maxSize / 20;

            _logStream = new MemoryStream((int)Math.Min(int.MaxValue, maxSize));
            _zipWriter = zipService.CreateZipWriter(_logStream);
            _streamRealized = false;
        }

        public long FreeMemory => _totalFreeMemory - _logStream.Length;

        public void Add(string name, ILogSource logSource)
        {
            if (_streamRealized)
                throw new InvalidOperationException("This operation cannot be performed after the stream has been realized");
            using (var stream = logSource.GetStream())
            {
                if (GetCompressedSize(name, stream) > FreeMemory)
                    throw new LogContainerOverflowException();

                // The size probe read the stream to its end, so it must be rewound before the real
                // write. This requires the source stream to be seekable.
                stream.Seek(0, SeekOrigin.Begin);

                _zipWriter.Add(name, stream);
            }
        }

        public MemoryStream RealizeStream()
        {
            _streamRealized = true;
            _zipWriter.Dispose();
            _logStream.Seek(0, SeekOrigin.Begin);

            return _logStream;
        }

        public void Dispose()
        {
            _zipWriter.Dispose();
        }

        private long GetCompressedSize(string name, Stream stream)
        {
            using (var stream2 = new MemoryStream())
            {
                using (var zipService2 = _zipService.CreateZipWriter(stream2))
                    zipService2.Add(name, stream);

                return stream2.Length;
            }
        }
    }
}
