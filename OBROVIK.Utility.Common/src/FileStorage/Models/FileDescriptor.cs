using System.IO;

namespace OBROVIK.Utility.FileStorage.Models
{
    /// <summary>A file handed to or read back from the file storage.</summary>
    public class FileDescriptor
    {
        public Stream FileStream { get; set; }

        public FileType FileType { get; set; }

        public string FriendlyFileName { get; set; }
    }
}
