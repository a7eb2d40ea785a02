using System;
using System.IO;
using System.IO.Compression;

namespace OBROVIK.Utility.Common.Compression
{
    public class ZipWriter : Abstract.IZipWriter
    {
        private readonly ZipArchive archive;

        public ZipWriter(Stream stream)
        {
            archive = new ZipArchive(stream, ZipArchiveMode.Create, true);
        }

        /// <summary>
        /// Adds an entry with the content of the stream (from its current position); a null stream adds nothing.
        /// </summary>
        public void Add(string name, Stream content)
        {
            if (content == null)
                return;

            using (Stream entry = archive.CreateEntry(name).Open())
            {
                content.CopyTo(entry);
            }
        }

        public void Dispose()
        {
            archive.Dispose();
        }
    }
}
