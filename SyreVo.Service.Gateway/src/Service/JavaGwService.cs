/*
 * Removes a Java gateway installation by launching an uninstaller found in a given directory, and
 * reads that gateway's settings from a database into a JavaGwSettings model. UninstallJavaGw
 * returns as soon as the uninstaller process starts, and the caller learns that it finished only
 * through the callback attached to the process's Exited event. ReadJavaGwSettings loads a reader
 * assembly by name at run time through reflection and gets back a dictionary of raw strings.
 * ToModel turns those strings into typed fields and passes the proxy password to AesDecrypt,
 * together with a key stored in the same dictionary.
 */
using System;
using System.Diagnostics;
using System.IO;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using SyreVo.Service.Gateway.Service.Abstract;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace SyreVo.Service.Gateway.Service
{
    internal class JavaGwService: IJavaGwService
    {
        private readonly ILogger _logger;

        public JavaGwService(ILogger<JavaGwService> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// A true result only means the uninstaller process started, not that the uninstall
        /// succeeded. False is returned for a blank path, a missing directory or executable, or a
        /// failed start.
        /// </summary>
        public bool UninstallJavaGw(string javaGwPath, Action onUninstalled)
        {
            _logger.LogInformation("UninstallJavaGw() " + javaGwPath);

            if (string.IsNullOrWhiteSpace(javaGwPath))
            {
                _logger.LogError("UninstallJavaGw(): javaGwPath is empty");
                return false;
            }

            var exePath = Path.Combine(javaGwPath, "unins000.exe");
            if (!Directory.Exists(javaGwPath) || !File.Exists(exePath))
            {
                _logger.LogError("UninstallJavaGw(): " + exePath + " not found");
                return false;
            }

            // EnableRaisingEvents must be true for Exited to fire; without it onUninstalled would
            // never run.
            var process = new Process
            {
                EnableRaisingEvents = true,
                StartInfo = new ProcessStartInfo
                {
                    FileName = exePath,
                    Arguments = "/verysilent",
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden
                }
            };
            // The handler owns the process once it has started, so it disposes it in a finally
            // block even if the callback throws.
            process.Exited += (s, e) => { try { onUninstalled(); } finally { process.Dispose(); } };
            
            try
            {
                process.Start();
                _logger.LogInformation("UninstallJavaGw() start");
                return true;
            }
            catch (Exception e)
            {
                _logger.LogError("UninstallJavaGw() start: " + e);
                // A process that failed to start never raises Exited, so it is disposed here and
                // onUninstalled is not called.
                process.Dispose();
                return false;
            }
        }

        public JavaGwSettings ReadJavaGwSettings(string tmmsDbPath)
        {
            try
            {
                _logger.LogInformation("ReadJavaGwSettings() " + tmmsDbPath);

                // The assembly, type and method are looked up by name, so if any is missing an
                // exception is thrown here, logged and rethrown below. Invoking with a null target
                // calls a static method that takes the database path and returns a
                // Dictionary<string, string>.
                var assembly = Assembly.Load("SyreVo.Service.DerbyReader");
                var type = assembly.GetType("SyreVo.Service.DerbyReader.DerbyReader");
                var method = type.GetMethod("GetJavaGWSettings");
                var settings = (Dictionary<string, string>) method.Invoke(null, new object[] {tmmsDbPath});

                _logger.LogInformation("ReadJavaGwSettings() read settings from JavaDb completed");

                var retVal = ToModel(settings);
                _logger.SecureLogInformation($"ReadJavaGwSettings(): JavaGwSettings: {retVal.SafeString:secure}");

                return retVal;
            }
            catch (Exception e)
            {
                _logger.LogError("ReadJavaGwSettings() " + e);
                throw;
            }
        }

        /// <summary>
        /// Keys that are absent leave their fields null. Only the exact string "ON" for USEHUB
        /// gives true. For GWOFFLINEMODE, "ON" maps to Monitor, "OFF" maps to Manage, and anything
        /// else, such as "on" or a missing key, gives null, because the comparison is
        /// case-sensitive.
        /// </summary>
        private static JavaGwSettings ToModel(IReadOnlyDictionary<string, string> dict)
        {
            var retVal = new JavaGwSettings();

            // -- nullable
            dict.TryGetValue("PROXYHOSTNAME", out retVal.ProxyHost); 
            dict.TryGetValue("PROXYUSERNAME", out retVal.ProxyUser);
            dict.TryGetValue("URL", out retVal.Url);
            dict.TryGetValue("ACCESSCODE", out retVal.AccessCode);
            dict.TryGetValue("DESCRIPTION", out retVal.Description);
            dict.TryGetValue("AGENTID", out retVal.AgentID);
            dict.TryGetValue("SECRET_KEY", out var proxyPasswordSecret);
            dict.TryGetValue("PROXYPASSWORD", out var proxyPasswordPass);
            dict.TryGetValue("PROXYPORT", out var proxyPortStr);
            dict.TryGetValue("USEHUB", out var useHubStr);
            dict.TryGetValue("GWOFFLINEMODE", out var gwModeStr);

            retVal.SinglePointOfCommunication = useHubStr == "ON";
            retVal.ProxyPassword = AesDecrypt(proxyPasswordSecret, proxyPasswordPass);
            retVal.Mode = gwModeStr == "ON" ? GwMode.Monitor : 
                          gwModeStr == "OFF" ? GwMode.Manage : (GwMode?)null;

            // A missing or non-numeric port leaves ProxyPort unset; for example, "8080" gives 8080
            // and "abc" is ignored.
            if (proxyPortStr != null && int.TryParse(proxyPortStr, out var proxyPortI))
                retVal.ProxyPort = proxyPortI;

            return retVal;
        }

        /// <summary>
        /// Returns null if either input is null or empty. Both inputs are Base64, so bad text
        /// throws a FormatException, and assigning a key of an invalid AES length throws as well.
        /// Either exception reaches ReadJavaGwSettings, which logs and rethrows it. ECB mode uses
        /// no IV, and TransformFinalBlock decrypts the whole buffer in one call before the bytes
        /// are read as UTF-8.
        /// </summary>
        private static string AesDecrypt(string secret, string pass)
        {
            if (string.IsNullOrEmpty(secret) || string.IsNullOrEmpty(pass))
                return null;

            var key = Convert.FromBase64String(secret);
            var decrypted = Convert.FromBase64String(pass);

            var aes = new RijndaelManaged {BlockSize = 128, KeySize = 256, Mode = CipherMode.ECB, Key = key};
            var decryptor = aes.CreateDecryptor();

            var outBytes = decryptor.TransformFinalBlock(decrypted, 0, decrypted.Length);

            return Encoding.UTF8.GetString(outBytes);
        }
    }
}
