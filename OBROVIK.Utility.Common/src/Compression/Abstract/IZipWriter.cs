/*
 * Adds named entries to an archive; disposing it finishes the archive.
 */
using System;
using System.IO;

namespace OBROVIK.Utility.Common.Compression.Abstract
{
    public interface IZipWriter : IDisposable
    {
        void Add(string name, Stream content);
    }
}
