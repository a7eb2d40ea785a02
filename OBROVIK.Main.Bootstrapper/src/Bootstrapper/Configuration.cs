/*
 * Reads the process configuration from JSON files in the conf folder under the current working
 * directory. The constructor parses appsettings.json once, and every getter reads from that parsed
 * object, so later edits to the file are not seen by an existing instance.
 * DatabaseConfiguration.json is handled differently: GetDatabaseConfig reads it on every call and
 * SaveDatabaseConfig rewrites it. Per-process values come from the entry under "Processes" keyed
 * by process id. Each getter gives a default or null when the file, the entry or the key is
 * absent.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OBROVIK.Utility.DomainModel.SystemConfiguration;

namespace OBROVIK.Main.Bootstrapper
{
    /// <summary>
    /// The process configuration: conf/appsettings.json (one entry per process under "Processes") and
    /// conf/DatabaseConfiguration.json, both under the working directory.
    /// </summary>
    public class Configuration
    {
        private readonly JObject settings;

        public Configuration()
        {
            string path = Path.Combine(ConfigurationDirectory, "appsettings.json");
            // A missing file gives an empty object, so every getter returns its fallback instead
            // of throwing.
            settings = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        /// <summary>
        /// Resolved from the current directory on each access, so a later change of the working
        /// directory moves where both files are looked up.
        /// </summary>
        internal static string ConfigurationDirectory => Path.Combine(Directory.GetCurrentDirectory(), "conf");

        internal static string DatabaseConfigurationFile => Path.Combine(ConfigurationDirectory, "DatabaseConfiguration.json");

        public DatabaseSettings GetDatabaseConfig()
        {
            // An absent file yields a DatabaseSettings with its own default values.
            return File.Exists(DatabaseConfigurationFile)
                ? JsonConvert.DeserializeObject<DatabaseSettings>(File.ReadAllText(DatabaseConfigurationFile))
                : new DatabaseSettings();
        }

        internal void SaveDatabaseConfig(DatabaseSettings dbSettings)
        {
            File.WriteAllText(DatabaseConfigurationFile, JsonConvert.SerializeObject(dbSettings, Formatting.Indented));
        }

        public int GetPort(string procId)
        {
            // A missing process entry or a missing "Port" key gives 0.
            return (int?)Process(procId)?["Port"] ?? 0;
        }

        public int GetPortHttps(string procId)
        {
            return (int?)Process(procId)?["PortHttps"] ?? 0;
        }

        public string GetHost(string procId)
        {
            // Unlike the port getters, this returns null when no host is configured.
            return (string)Process(procId)?["Host"];
        }

        public string GetWwwRoot(string processTypeDeclaration)
        {
            return (string)Process(processTypeDeclaration)?["WwwRoot"] ?? "wwwroot";
        }

        internal IEnumerable<string> GetModules(string processTypeDeclaration)
        {
            // Returns an empty list when absent, so callers can iterate without a null check.
            return Process(processTypeDeclaration)?["Modules"]?.ToObject<List<string>>() ?? new List<string>();
        }

        public Dictionary<string, string> GetQuartzSettings()
        {
            return settings["Quartz"]?.ToObject<Dictionary<string, string>>() ?? new Dictionary<string, string>();
        }

        public string GetDORDALIXUrlPattern()
        {
            return (string)settings["DORDALIXUrlPattern"];
        }

        public int? GetDordalixConnectionPort()
        {
            return (int?)settings["DORDALIXConnectionPort"];
        }

        public bool IsSecureMode()
        {
            return (bool?)settings["SecureMode"] ?? false;
        }

        public IDictionary<string, string> GetCapabilities()
        {
            return settings["Capabilities"]?.ToObject<Dictionary<string, string>>() ?? new Dictionary<string, string>();
        }

        internal string GetValue(string key)
        {
            return (string)settings[key];
        }

        private JToken Process(string procId)
        {
            // Returns null when "Processes" is absent or has no entry for the id, and the getters
            // above turn that into their defaults.
            return settings["Processes"]?[procId];
        }
    }
}
