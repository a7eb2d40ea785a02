/*
 * Appends text to a file with File.AppendAllText; Logger writes each line through it.
 */
using System.IO;

namespace Zenvivia.Printing
{
    internal static class Native
    {
        internal static void AppendTextToFile(string path, string text)
        {
            File.AppendAllText(path, text);
        }
    }
}
