/*
 * Creates zip writers that write an archive into a given stream.
 */
using System.IO;

namespace OBROVIK.Utility.Common.Compression.Abstract
{
    public interface IZipService
    {
        IZipWriter CreateZipWriter(Stream stream);
    }
}
