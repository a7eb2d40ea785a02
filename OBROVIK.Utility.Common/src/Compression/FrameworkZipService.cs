using System.IO;

namespace OBROVIK.Utility.Common.Compression
{
    /// <summary>
    /// Zip archives with the framework's System.IO.Compression.
    /// </summary>
    public class FrameworkZipService : Abstract.IZipService
    {
        /// <summary>
        /// A writer adding entries to a new zip archive in the stream; the archive is complete once the writer is disposed (the stream stays open).
        /// </summary>
        public ZipWriter CreateZipWriter(Stream stream)
        {
            return new ZipWriter(stream);
        }

        Abstract.IZipWriter Abstract.IZipService.CreateZipWriter(Stream stream) => CreateZipWriter(stream);
    }
}
