/*
 * Unpacks an update archive by running the 7-Zip command-line tool as a child process. It waits up
 * to ten minutes and treats a timeout or a non-zero exit code as failure. Errors are logged and
 * then rethrown.
 */
using Microsoft.Extensions.Logging;
using SyreVo.Recovery.AutoUpdate.Package.Extractor.Abstract;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace SyreVo.Recovery.AutoUpdate.Package.Extractor
{
    /// <summary>
    /// Class used to unzip the update package into specified folder. 
    /// 7za standalone should be present in <RecoveryAgent>/util/ folder in order to 
    /// call the command.
    /// </summary>
    public class PackageExtractor : IPackageExtractor
    {
        /// <summary>
        /// Relative to the executing assembly's folder, one level up; ExtractPackage combines it
        /// with that folder.
        /// </summary>
        public const string SevenZip = "../util/7za.exe";

        private readonly ILogger<PackageExtractor> _log;

        public PackageExtractor(ILogger<PackageExtractor> log)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }

            _log = log;
        }

        public void ExtractPackage(string zipPackage, string destinationFolder)
        {
            try
            {
                _log.LogDebug("Extracting [{0}] to [{1}]", zipPackage, destinationFolder);

                // Both paths are embedded inside double quotes in the argument string, so a quote
                // in either would break the quoting.
                if (ContainsQuote(zipPackage) || ContainsQuote(destinationFolder))
                {
                    throw new ArgumentException("Package and destination paths must not contain quotes.");
                }

                string q = "\"";
                string path7zip = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), SevenZip);
                // The fallback is the bare name, which starting the process must resolve through
                // the system search path.
                if (!File.Exists(path7zip)) path7zip = "7za"; // Debian p7zip-full (scripts/p7zip.sh)
                // x extracts with full paths, -o sets the output folder with no space after it,
                // and -aoa overwrites existing files without prompting.
                string args = string.Format("x \"{0}\" -o\"{1}\" -aoa", zipPackage, destinationFolder);

                _log.LogDebug("7za path: [{0}]", path7zip);
                _log.LogDebug("7za args: [{0}]", args);

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = path7zip;
                startInfo.Arguments = args;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;

                _log.LogDebug("Running 7za to unzip the package...");

                Process p = Process.Start(startInfo);

                _log.LogDebug("Waiting for process to finish (10 minutes)...");

                // 10 minutes is 600000 ms; the wait returns false on timeout, and HasExited below
                // decides what happens.
                p.WaitForExit((int)TimeSpan.FromMinutes(10).TotalMilliseconds);

                if (!p.HasExited)
                {
                    _log.LogWarning("7za failed to unpack the package in 10 minutes... Terminating...");

                    p.Kill();

                    throw new Exception("Failed to unpack the package using 7za within 10 minutes timeout.");
                }

                // 7-Zip reports warnings and errors through non-zero exit codes, so any of them
                // fails the extraction.
                if (p.ExitCode != 0)
                {
                    throw new Exception($"7za failed to unpack the package, exit code {p.ExitCode}.");
                }

                _log.LogDebug("Package has been extracted to: [{0}]", destinationFolder);
            }
            catch (Exception ex)
            {
                _log.LogError("Failed to extract the package. [{0}]", ex.ToString());

                throw;
            }
        }

        /// <summary>
        /// Null counts as quote-free.
        /// </summary>
        private static bool ContainsQuote(string value)
        {
            return value != null && value.IndexOf('"') >= 0;
        }

    }
}
