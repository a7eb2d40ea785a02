/*
 * Lists and reads the embedded resources of one assembly by matching dotted folder paths inside
 * manifest names, ignoring case. GetFileNames looks for the folder anywhere in a name.
 * IsFileExists and ReadAllText go through GetResourceName, which needs the name to end with the
 * folder and file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace OBROVIK.Utility.Resources
{
    /// <summary>
    /// Reads files embedded in an assembly by folder path written with dots ("Scripts.Firebird.Migration")
    /// and file name ("platform-11.sql"), as in the manifest name "&lt;RootNamespace&gt;.Scripts.Firebird.Migration.platform-11.sql".
    /// </summary>
    public class EmbeddedResourceManager
    {
        private readonly Assembly assembly;

        public EmbeddedResourceManager(Assembly assembly)
        {
            this.assembly = assembly;
        }

        /// <summary>
        /// Gets the names of the files in the folder.
        /// </summary>
        public IEnumerable<string> GetFileNames(string path)
        {
            // Dots on both sides keep Scripts.Firebird from matching Scripts.FirebirdOld; text
            // after the folder is returned, so "Root.Scripts.Firebird.Sub.a.sql" gives
            // "Sub.a.sql".
            string folder = "." + path + ".";
            return assembly.GetManifestResourceNames()
                .Where(name => name.IndexOf(folder, StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(name => name.Substring(name.IndexOf(folder, StringComparison.OrdinalIgnoreCase) + folder.Length))
                .ToList();
        }

        public bool IsFileExists(string fileName, string path)
        {
            return GetResourceName(fileName, path) != null;
        }

        public string ReadAllText(string fileName, string path)
        {
            string resourceName = GetResourceName(fileName, path);
            // A missing resource throws instead of returning null; IsFileExists lets callers test
            // first.
            if (resourceName == null)
            {
                throw new FileNotFoundException($"Embedded resource '{path}.{fileName}' not found in {assembly.GetName().Name}");
            }

            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        private string GetResourceName(string fileName, string path)
        {
            // The leading dot keeps path Migration from matching "Root.OldMigration.x.sql"; with
            // several matches, the first in manifest order wins.
            string suffix = "." + path + "." + fileName;
            return assembly.GetManifestResourceNames()
                .FirstOrDefault(name => name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
        }
    }
}
