/*
 * Copies a database directory tree into a fresh temporary folder, reads gateway settings from that
 * copy through an IDerbyReaderImpl created by reflection from the executing assembly, then removes
 * the copy. The copy must finish before reading starts, and cleanup runs whether reading succeeds
 * or throws.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace SyreVo.Service.DerbyReader
{
    public static class DerbyReader
    {
        public static Dictionary<string, string> GetJavaGWSettings(string tmmsDbPath)
        {
            DirectoryInfo d = new DirectoryInfo(tmmsDbPath);
            string tempDirPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            DirectoryInfo tempDir = Directory.CreateDirectory(tempDirPath);

            try
            {
                Copy(d, tempDir);
                return GetJavaGWSettingsImpl(tempDirPath);
            }
            finally
            {
                // Recursive delete removes the whole copied tree; if it throws, that exception
                // replaces any exception from reading.
                Directory.Delete(tempDirPath, true);
            }
        }
        private static Dictionary<string, string> GetJavaGWSettingsImpl(string tmmsDbPath)
        {
            return ((IDerbyReaderImpl)Activator.CreateInstance(
               System.Reflection.Assembly.GetExecutingAssembly().FullName, typeof(DerbyReaderImpl).FullName).Unwrap()).GetJavaGWSettings(tmmsDbPath);
        }
        private static void Copy(DirectoryInfo source, DirectoryInfo target)
        {
            foreach (FileInfo fi in source.GetFiles())
            {
                fi.CopyTo(Path.Combine(target.FullName, fi.Name));
            }
            foreach (DirectoryInfo diSubDir in source.GetDirectories())
            {
                // Each subfolder is created in the target before recursing, so the copy mirrors
                // the source layout.
                Copy(diSubDir, Directory.CreateDirectory(Path.Combine(target.FullName, diSubDir.Name)));
            }
        }
    }
}
