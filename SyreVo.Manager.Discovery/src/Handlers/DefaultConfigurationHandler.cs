/*
 * Loads the default discovery settings from a JSON file on disk and returns them. Stored passwords
 * are blanked unless the caller asks for them. Every read goes through one static lock, and the
 * text is re-encoded as UTF-8 and parsed by a DataContractJsonSerializer. A missing file raises
 * FileNotFoundException, and any later failure is reported as FileLoadException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using SyreVo.Utility.DomainModel.Discovery;

namespace SyreVo.Manager.Discovery.Handlers
{
    public sealed class DefaultConfigurationHandler
    {
        /// <summary>
        /// The path is relative, so it resolves against the process's current working directory.
        /// </summary>
        private static string _pathToConfigurationFile = "conf/DiscoveryDefaultConfiguration.json";
        private static readonly object fileLocker = new object();
        private static IEncryption encryptor = EncryptWithRijndaelAlgorithm.Instance;

        /// <summary>
        /// The private constructor keeps the class from being instantiated, so it is used only
        /// through its static members.
        /// </summary>
        private DefaultConfigurationHandler()
        { }

        public static List<DiscoveryDetails> GetDefaultDiscoverySettings(bool isPasswordsRequired = false)
        {
            // Concurrent callers read and parse the file one at a time.
            lock (fileLocker)
            {
                if (!File.Exists(_pathToConfigurationFile))
                {
                    throw new FileNotFoundException("Default discovery configuration is not found.");
                }

                // A byte order mark, if present, picks the reading encoding, but the text is still
                // handed to the serializer as UTF-8 bytes.
                using (StreamReader sr = new StreamReader(new FileStream(_pathToConfigurationFile, FileMode.Open, FileAccess.Read), true))
                {
                    string contents = sr.ReadToEnd();

                    try
                    {
                        var result = DeSerializeConfiguration<List<DiscoveryDetails>>(contents, Encoding.UTF8);

                        // Only the in-memory objects are cleared and the file stays as it is. An
                        // item with null DeviceConnectionParams throws here and comes out as
                        // FileLoadException.
                        if (!isPasswordsRequired && result != null)
                        {
                            foreach(var item in result)
                            {
                                item.DeviceConnectionParams.CommandCenterPassword = string.Empty;
                                item.DeviceConnectionParams.SnmpV3Password = string.Empty;
                                item.DeviceConnectionParams.LoginPassword = string.Empty;
                            }
                        }
                        return result;
                    }
                    catch (Exception exp)
                    {
                        Console.WriteLine($"Configuration.LoadConfiguration(): Exception occurred {exp}");
                        // Callers get only this message, because the caught exception is written
                        // to the console and not passed on.
                        throw new FileLoadException("Can't obtain Default discovery configuration.");
                    }
                }
            }
        }

        private static T DeSerializeConfiguration<T>(string json, Encoding encoding) where T : class

        {
            using (var stream = new MemoryStream(encoding.GetBytes(json)))
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
        }
    }
}
