/*
 * Extension methods on WmiConnection that query and drive a machine through WMI: reading the agent
 * product's version, the computer name and the Windows directory, starting processes, and
 * installing or uninstalling MSI packages. Installed versions can also be read from the Uninstall
 * registry key, directly for the local machine or through the StdRegProv WMI class for a remote
 * one. Both registry paths log errors and return null instead of throwing.
 * InstallOrUninstallLocalDeviceAgent ties these together by extracting a package and running its
 * Setup.exe through Win32_Process.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using OBROVIK.Utility.Ioc;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net;

namespace SyreVo.Worker.LocalAgentManagement.Service.WmiInteraction
{
    internal static class WmiManagementExtensions
    {
        /// <summary>
        /// The logger is resolved from the IoC container on first use, not when the class loads,
        /// because a static class has no constructor injection.
        /// </summary>
        private static readonly Lazy<ILogger<LocalAgentManagementWorkerService>> lazyLog = IoC.Instance().GetLazy<ILogger<LocalAgentManagementWorkerService>>();

        private static ILogger<LocalAgentManagementWorkerService> logger => lazyLog.Value;

        public static string GetAgentVersion(this WmiConnection connection)
        {
            // Only the Version property is requested, from products whose Name matches exactly;
            // Win32_Product queries can be slow because WMI lists every MSI product.
            var installedProducts = connection.Select("Win32_Product"
                , properties: new string[] { "Version" }
                , filter: "Name='Local Agent'"
                );

            var installedProduct = installedProducts.FirstOrDefault();

            // Returns null when no matching product exists or when Version is not a string.
            return installedProduct?["Version"] as string;
        }

        public static string GetComputerName(this WmiConnection connection)
        {
            var computerSystemClass = connection.GetClass("Win32_ComputerSystem");

            // Returns the Name of the first instance and null if the class has no instances.
            foreach (ManagementBaseObject osObject in computerSystemClass.GetInstances())
            {
                return osObject["Name"].ToString();
            }
            return null;
        }

        /// <summary>
        /// Calls Win32_Process.Create on the connected machine; the method's ReturnValue comes back
        /// as the result, and the new process id comes back through processId, which may be null.
        /// </summary>
        public static uint StartProcess(this WmiConnection connection, string command, out uint? processId)
        {
            var createClass = connection.GetClass("Win32_Process");

            var input = createClass.Methods["Create"].InParameters;
            input["CommandLine"] = command;
            var output = createClass.InvokeMethod("Create", input, new InvokeMethodOptions());

            processId = (uint?)output["ProcessId"];
            return (uint)output["ReturnValue"];
        }

        public static uint InstallForAllUsers(this WmiConnection connection, string remotePackageLocation)
        {
            var productClass = connection.GetClass("Win32_Product");

            var input = productClass.Methods["Install"].InParameters;
            // AllUsers and the ALLUSERS=1 option both ask for a per-machine install;
            // PackageLocation must be a path that the target machine itself can read.
            input["AllUsers"] = true;
            input["Options"] = "ALLUSERS=1";
            input["PackageLocation"] = remotePackageLocation;

            var output = productClass.InvokeMethod("Install", input, new InvokeMethodOptions());
            return (uint)output["ReturnValue"];
        }

        public static string GetWindowsDirPath(this WmiConnection connection)
        {
            var operatingSystemClass = connection.Select("Win32_OperatingSystem", properties: new string[] { "WindowsDirectory" }).FirstOrDefault() as ManagementObject;
            return operatingSystemClass["WindowsDirectory"] as string;
        }

        public static uint? UninstallLocalAgent(this WmiConnection connection, out string installedVersion)
        {
            var installedProducts = connection.Select("Win32_Product", filter: "Name='Local Agent'");

            // A null return with a null installedVersion means nothing matched, which callers can
            // tell apart from a failed uninstall.
            var installedProduct = installedProducts.FirstOrDefault();
            if (installedProduct == null)
            {
                installedVersion = null;
                return null;
            }

            // A return value that is not a uint becomes null, which is not 0, so the installed
            // version is then still reported.
            uint? retVal = (installedProduct as ManagementObject).InvokeMethod("Uninstall", null) as uint?; // returns 0 if product is sucesfully uninstalled
            // The version is kept only when the uninstall did not return 0, so a non-null
            // installedVersion means the product is still present.
            installedVersion = retVal == 0 ? null : installedProduct["Version"].ToString();
            return retVal;
        }

        /// <summary>
        /// The local machine's registry is read directly; a remote machine's registry is read
        /// through WMI on this connection.
        /// </summary>
        public static string GetInstalledApplicationVersion(this WmiConnection connection, string localAgentName, bool isLocal)
        {
            if (isLocal)
            {
                return GetInstalledApplicationVersionLocal(localAgentName);
            }
            return GetInstalledApplicationVersionRemote(connection, localAgentName);
        }

        private static string GetInstalledApplicationVersionLocal(string localAgentName)
        {
            try
            {
                string keyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                using (var uninstallKey = Registry.LocalMachine.OpenSubKey(keyPath))
                {
                    if (uninstallKey != null)
                    {
                        var subkeyNameStrings = uninstallKey.GetSubKeyNames();
                        foreach (string subkeyName in subkeyNameStrings)
                        {
                            using (RegistryKey appKey = uninstallKey.OpenSubKey(subkeyName))
                            {
                                if (appKey != null)
                                {
                                    var displayName = appKey.GetValue("DisplayName") as string;
                                    // The DisplayName comparison ignores case; the first matching
                                    // subkey wins and its DisplayVersion is returned, which may be
                                    // null if that value is absent.
                                    if (displayName != null && displayName.Equals(localAgentName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        return appKey.GetValue("DisplayVersion") as string;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any registry error, such as denied access, is logged and ends the search with
                // null.
                logger.LogError(ex, "GetInstalledApplicationVersionLocal(): Error while getting installed application version for local computer");
                return null;
            }

            return null;
        }

        private static string GetInstalledApplicationVersionRemote(WmiConnection connection, string localAgentName)
        {
            try
            {
                string keyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                ManagementScope scope = connection.GetDefaultScope();
                // Connects the shared default scope, so it stays connected for later calls on the
                // same connection.
                scope.Connect();

                using (var registry = new ManagementClass(scope, new ManagementPath("StdRegProv"), null))
                {
                    if (registry != null)
                    {
                        // StdRegProv identifies hives by this numeric handle rather than by name.
                        const uint HKEY_LOCAL_MACHINE = 0x80000002;

                        using (var inParams = registry.GetMethodParameters("EnumKey"))
                        {
                            inParams["hDefKey"] = HKEY_LOCAL_MACHINE;
                            inParams["sSubKeyName"] = keyPath;

                            // Retrieve the subkeys for the given key.
                            using (var outParams = registry.InvokeMethod("EnumKey", inParams, null))
                            {
                                // sNames is null when the key cannot be enumerated, and the method
                                // then falls through to return null.
                                string[] subkeyNames = outParams["sNames"] as string[];
                                if (subkeyNames != null)
                                {
                                    foreach (string subkeyName in subkeyNames)
                                    {
                                        using (var inParamsAppKey = registry.GetMethodParameters("GetStringValue"))
                                        {
                                            inParamsAppKey["hDefKey"] = HKEY_LOCAL_MACHINE;
                                            inParamsAppKey["sSubKeyName"] = keyPath + "\\" + subkeyName;
                                            inParamsAppKey["sValueName"] = "DisplayName";

                                            // Retrieve the value for the given key.
                                            using (var outParamsAppKey = registry.InvokeMethod("GetStringValue", inParamsAppKey, null))
                                            {
                                                var displayName = outParamsAppKey["sValue"] as string;
                                                if (displayName != null && displayName.Equals(localAgentName, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    // The same input object is reused with only the
                                                    // value name changed, so the hive and subkey still
                                                    // point at the matching entry.
                                                    inParamsAppKey["sValueName"] = "DisplayVersion";

                                                    // Retrieve the value for the given key.
                                                    using (var outParamsVersionKey = registry.InvokeMethod("GetStringValue", inParamsAppKey, null))
                                                    {
                                                        return outParamsVersionKey["sValue"] as string;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "GetInstalledApplicationVersionRemote(): Error while getting installed application version for remote computer");
                return null;
            }

            return null;
        }

        /// <summary>
        /// targetPackagePath is only used for the local machine; for a remote machine it is
        /// replaced by a fixed zip path on that host's admin share. Setup.exe is always run with
        /// -s, and whether it installs or uninstalls is left to the package.
        /// </summary>
        public static uint? InstallOrUninstallLocalDeviceAgent(this WmiConnection connection, IPAddress ip, bool isLocal, string targetPackagePath)
        {
            string setupPath = null;
            var installSilenceParam = "-s";

            string extractionLocation;
            if (isLocal)
            {
                extractionLocation = Path.Combine(Path.GetTempPath(), "LDA");
            }
            else
            {
                // For a remote target the zip and the extracted folder both sit in the Temp folder
                // under the host's ADMIN$ share, reached by its IP address.
                string tempAdminPath = $@"\\{ip}\ADMIN$\Temp";
                targetPackagePath = Path.Combine(tempAdminPath, "LDA.zip");
                extractionLocation = Path.Combine(tempAdminPath, "LDA");
            }

            // Extraction is skipped when the folder already exists, so whatever files are there
            // are reused as they are.
            if (!Directory.Exists(extractionLocation))
                ZipFile.ExtractToDirectory(targetPackagePath, extractionLocation);

            uint? result = null;
            // If the folder is still missing, no process is started and the method returns null;
            // otherwise it returns the Create ReturnValue, and the process id is discarded.
            if (Directory.Exists(extractionLocation))
            {
                setupPath = Path.Combine(extractionLocation, "Setup.exe");
                result = StartProcess(connection, $"\"{setupPath}\" {installSilenceParam}", out uint? processId);
            }
            
            return result;
        }
    }
}
