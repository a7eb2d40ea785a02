using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using BriroVan.Engine;

namespace Zenvivia.Printing
{
    /// <summary>The helpers the engine, the auditors and the data classes call by these names.</summary>
    public sealed partial class PrintingUtil
    {
        private static readonly Dictionary<PropertyGroup, AuditField[]> propertyGroupFields = new Dictionary<PropertyGroup, AuditField[]>
        {
            { PropertyGroup.Device, new AuditField[] { AuditField.Manufacturer, AuditField.Model, AuditField.SerialNumber, AuditField.MacAddress, AuditField.HostName, AuditField.PrinterIPAddress, AuditField.Location, AuditField.Contact, AuditField.Description, AuditField.AssetTag, AuditField.PrinterStatus, AuditField.PrinterErrors, AuditField.PrinterIsColor, AuditField.WebManaged } },
            { PropertyGroup.Consumables, new AuditField[] { AuditField.Color } },
            { PropertyGroup.MediaTrays, new AuditField[] { AuditField.InputCurrentLevel, AuditField.InputMaxCapacity, AuditField.InputType, AuditField.InputUnit } },
            { PropertyGroup.Counters, new AuditField[] { AuditField.MarkerLifeCount, AuditField.MarkerCounterUnit, AuditField.Duplex } },
            { PropertyGroup.Library, new AuditField[] { AuditField.HardwareAddress } },
            { PropertyGroup.Details, new AuditField[] { AuditField.BootTime, AuditField.AlertCriticalEvents, AuditField.AlertAllEvents } }
        };

        /// <summary>The fields a property group audits (only the given one of them unless it is All).</summary>
        public static AuditField[] GetNativeFieldsFromPropertyGroup(AuditField field, PropertyGroup group)
        {
            AuditField[] fields;
            if (!propertyGroupFields.TryGetValue(group, out fields))
                return new AuditField[0];
            return field == AuditField.All ? (AuditField[])fields.Clone() : fields.Where(f => f == field).ToArray();
        }

        /// <summary>Text of a hex string ("0x4142", "41 42" or "41:42"); text that is not hex stays as it is.</summary>
        public static string DecodeHexString(string hex)
        {
            string digits = Regex.Replace(hex ?? string.Empty, @"^0x|[\s:\-]", string.Empty);
            if (digits.Length == 0 || digits.Length % 2 != 0 || !Regex.IsMatch(digits, "^[0-9A-Fa-f]+$"))
                return hex;
            byte[] bytes = System.Convert.FromHexString(digits);
            return Encoding.ASCII.GetString(bytes);
        }

        public static string DownloadString(string url, int timeout)
        {
            return GetSourceCode(url, timeout);
        }

        public static bool HasAnyValue(PrinterAuditData row)
        {
            return row.Fields.Any(f => row[f] != null);
        }

        public static bool HasAnyAlertValue(PrinterAuditData row)
        {
            return row.Fields.Any(f => f.ToString().StartsWith("Alert") && row[f] != null);
        }

        public static bool UsesSupplyBlob(string auditmethod, PrinterAuditData output)
        {
            return auditmethod != null && auditmethod.Contains("supplyblob");
        }

        public static bool UsesDefaultSupplies(string auditmethod)
        {
            return auditmethod != null && auditmethod.Contains("defaultsupplies");
        }

        /// <summary>Upper-case letters and digits of the text, separators kept as ".": the form lookup keys are compared in.</summary>
        public static string cleanChars(string text)
        {
            return text == null ? string.Empty : Regex.Replace(text.Trim().ToUpperInvariant(), @"[^A-Z0-9\.\s]", string.Empty);
        }

        /// <summary>parts[start] .. parts[end] joined by the separator.</summary>
        public static string join(string separator, string[] parts, int start, int end)
        {
            if (start > end || start >= parts.Length)
                return string.Empty;
            return string.Join(separator, parts, start, Math.Min(end, parts.Length - 1) - start + 1);
        }

        public static bool compareASCII(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The model text with "Series"/"series" and the blanks around it taken out.</summary>
        public static string fix_series_description(string model)
        {
            return model == null ? string.Empty : Regex.Replace(model, @"\s*\bseries\b\s*", " ", RegexOptions.IgnoreCase).Trim();
        }

        public static bool isTextRequired(string text)
        {
            return !string.IsNullOrWhiteSpace(text);
        }

        /// <summary>Addresses of comma-separated expressions; the first expression that gives none is handed back in badIP.</summary>
        public static IPAddress[] IPAddressParse(string expressions, out string badIP)
        {
            badIP = null;
            List<IPAddress> addresses = new List<IPAddress>();
            foreach (string expression in (expressions ?? string.Empty).Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                IPAddress single;
                IPAddress[] ips = IPAddress.TryParse(expression.Trim(), out single) ? new IPAddress[] { single } : IPHelper.GetIPs(expression);
                if (ips.Length == 0 && badIP == null)
                    badIP = expression;
                addresses.AddRange(ips);
            }
            return addresses.ToArray();
        }

        /// <summary>An embedded resource of this assembly, or null when it is not there.</summary>
        public static object GetResourceObject(string name)
        {
            using (Stream stream = typeof(PrintingUtil).Assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                    return null;
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>Lines "key=value" of an embedded resource as a Hashtable (null when it is not there).</summary>
        public static object GetEmbeddedData(string name)
        {
            string text = GetResourceObject(name) as string;
            if (text == null)
                return null;
            Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
            foreach (string line in text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    table[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
            return table;
        }

        /// <summary>
        /// Decrypts a Base64 validation key with a passphrase (AES-256-CBC, key SHA-256 of the passphrase, IV the first 16
        /// bytes). A key that does not decrypt gives null.
        /// </summary>
        public static string DecryptKey(string cipherText, string passphrase)
        {
            try
            {
                byte[] data = System.Convert.FromBase64String(cipherText);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(passphrase));
                    aes.IV = data.Take(16).ToArray();
                    byte[] plain = aes.DecryptCbc(data.Skip(16).ToArray(), aes.IV);
                    return Encoding.UTF8.GetString(plain);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
