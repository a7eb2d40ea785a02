/*
 * Reads key=value settings from the javagw.settings file in the given folder into a dictionary.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace SyreVo.Service.DerbyReader
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets callers in another application domain use the object
    /// through a proxy.
    /// </summary>
    public class DerbyReaderImpl : MarshalByRefObject, IDerbyReaderImpl
    {
        private const string SettingsFileName = "javagw.settings";

        public Dictionary<string, string> GetJavaGWSettings(string tmmsDbPath)
        {
            var settings = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Path.Combine(tmmsDbPath, SettingsFileName)))
            {
                int separator = line.IndexOf('=');
                // Skips lines starting with # and lines with no = or a leading =; for example, 'a
                // = b=c' gives key a and value b=c, and a repeated key keeps its last value.
                if (line.StartsWith("#") || separator <= 0)
                    continue;

                settings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
            return settings;
        }
    }
}
