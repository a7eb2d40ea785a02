/*
 * A log file's name and a stream over its contents.
 */
using System.IO;

namespace OBROVIK.Utility.FileStorage.Models
{
    public class LogFile
    {
        public string Name { get; set; }

        public Stream Stream { get; set; }
    }
}
