using Newtonsoft.Json;
using SyreVo.Recovery.AutoUpdate.Package.Manifest.Abstract;
using System;
using System.IO;

namespace SyreVo.Recovery.AutoUpdate.Package.Manifest
{
    /// <summary>
    /// Parses package manifest from given file or dot.NET Stream.
    /// </summary>
    public class PackageManifestParser : IPackageManifestParser
    {
        public string DefaultManifestLocation
        {
            get
            {
                return "conf\\PackageManifest.json";
            }
        }

        public string PendingUpdatesManifestLocation
        {
            get
            {
                return "conf\\PackageManifest_PendingUpdates.json";
            }
        }

        /// <summary>
        /// Parses package manifest file into PackageManifest structure.
        /// </summary>
        /// <param name="filePath">Input file path</param>
        /// <returns>Returns PackageManifest structure</returns>
        public PackageManifest Parse(string filePath)
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Open))
            {
                return Parse(fs);
            }
        }

        /// <summary>
        /// Parses package manifest stream into PackageManifest structure.
        /// </summary>
        /// <param name="stream">Input stream</param>
        /// <returns>Returns PackageManifest structure</returns>
        public PackageManifest Parse(Stream stream)
        {
            try
            {
                using (StreamReader reader = new StreamReader(stream, true))
                {
                    return JsonConvert.DeserializeObject<PackageManifest>(reader.ReadToEnd());
                }
            }
            catch (Exception)
            {
                return new PackageManifest();
            }
        }

        /// <summary>
        /// Saves PackageManifest structure to given file.
        /// </summary>
        /// <param name="filePath">Output file path</param>
        /// <param name="manifest">PackageManifest structure</param>
        public void Save(string filePath, PackageManifest manifest)
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                Save(fs, manifest);
            }
        }

        /// <summary>
        /// Saves PackageManifest structure to given stream.
        /// </summary>
        /// <param name="stream">Output stream</param>
        /// <param name="manifest">PackageManifest structure</param>
        public void Save(Stream stream, PackageManifest manifest)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    string serialized = JsonConvert.SerializeObject(manifest);
                    writer.Write(serialized);
                }
            }
            catch (Exception)
            { throw; }
        }
    }
}
