/*
 * Registers hosts and installs, upgrades or removes the local device agent over WMI.
 * ProcessAddressAsync resolves a user-supplied address, checks it with ping, reads the installed
 * agent version and records the host. InstallOrUpgrade and Uninstall load a stored host by id
 * through InitConnectionById, then stage the package: a local temp copy for the local machine, or
 * a copy through a mapped ADMIN$ share for a remote one. After that they run the installer through
 * WmiConnection. Each public method reports progress through its callback in small increments and
 * returns an OperationStatusInfo instead of throwing.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.DomainModel.LocalAgentManagement.Authentication;
using SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList;
using SyreVo.Worker.LocalAgentManagement.Service.Abstract;
using SyreVo.Worker.LocalAgentManagement.Service.NetworkDriveMapping;
using SyreVo.Worker.LocalAgentManagement.Service.NetworkDriveMapping.Abstract;
using SyreVo.Worker.LocalAgentManagement.Service.WmiInteraction;

namespace SyreVo.Worker.LocalAgentManagement.Service
{
    [ImplementationOf(typeof(ILocalAgentManagementWorkerService))]
    public class LocalAgentManagementWorkerService : ILocalAgentManagementWorkerService
    {
        /// <summary>
        /// Each dependency is resolved from the IoC container only when its property below is first
        /// read, not when the service is constructed.
        /// </summary>
        readonly Lazy<ILocalAgentManagementDataAccess> lazyHostsDataAccess = IoC.Instance().GetLazy<ILocalAgentManagementDataAccess>();
        readonly Lazy<INetworkDriveProvider> lazyNetworkDriveProvider = IoC.Instance().GetLazy<INetworkDriveProvider>();
        readonly Lazy<ILogger<LocalAgentManagementWorkerService>> lazyLog = IoC.Instance().GetLazy<ILogger<LocalAgentManagementWorkerService>>();
        /// <summary>
        /// Resolved once per process from the working directory at type initialization, for example
        /// "&lt;cwd&gt;/localagent/LDA.zip". It is the source for every local temp copy and remote
        /// share copy.
        /// </summary>
        static readonly string packagePath = Path.Combine(Directory.GetCurrentDirectory(), "localagent", ldaPackageFileName);

        private ILocalAgentManagementDataAccess hostsDataAccess => lazyHostsDataAccess.Value;
        private INetworkDriveProvider networkDriveProvider => lazyNetworkDriveProvider.Value;
        private ILogger<LocalAgentManagementWorkerService> logger => lazyLog.Value;


        private const string ldaPackageFileName = "LDA.zip";
        /// <summary>
        /// Display name used to look up the installed agent's version through WMI.
        /// </summary>
        private const string localAgentName = "JALROVIK Local Device Agent";

        /// <summary>
        /// Sends one ICMP echo with a 4000 ms default timeout. Any exception, including a bad name,
        /// counts as unreachable, so hosts that block ping are rejected too.
        /// </summary>
        private bool IsAccessible(string address, int timeout = 4000)
        {
            try
            {
                using (Ping pinger = new Ping())
                    return pinger.Send(address, timeout).Status == IPStatus.Success;
            }
            catch { return false; }
        }

        /// <summary>
        /// Returns the status together with the best IPv4 address and host name found so far, so
        /// callers can show them even on failure. Progress is reported in steps of 1: after
        /// resolution, after connecting, once more if WMI access is denied, and before the host is
        /// saved.
        /// </summary>
        public async Task<(OperationStatusInfo, IPAddress, string)>
            ProcessAddressAsync(string address, Func<int, Task> intermediateProgressReport)
        {
            string hostname = null;
            // A literal IP leaves the hostname for DNS or WMI to fill in. An IPv6 literal is
            // discarded so that DNS can supply an IPv4 address instead.
            if (IPAddress.TryParse(address, out IPAddress ip))
            {
                hostname = null;
                if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                    ip = null;
            }
            else
            {
                hostname = address;
            }
            // Pings the address exactly as supplied, so a host name is resolved by the ping itself
            // before the explicit DNS lookup below.
            if (!IsAccessible(address))
                return (OperationStatusInfo.Error_HostUnreacheable, ip, hostname);

            try 
            {   
                var hostEntry = Dns.GetHostEntry(address);
                hostname = hostEntry.HostName;
                // Runs when no IPv4 address is known yet, either from a host name or a discarded
                // IPv6 literal. First throws if DNS returns no IPv4 entry, and the catch below
                // handles that.
                if (ip?.AddressFamily != AddressFamily.InterNetwork)
                    ip = hostEntry.AddressList.First(a => a.AddressFamily == AddressFamily.InterNetwork);
            }
            catch                
            {
                // A DNS failure is tolerated only when an IPv4 literal was given; the host name is
                // then taken from WMI later.
                if (ip == null)
                    return (OperationStatusInfo.Error_UnableToResolveIpOrHostname, ip, hostname);
            }            

            await intermediateProgressReport(1);

            // Only IPv4 addresses of interfaces that are up are compared, so the local machine is
            // reached through the credential-less WMI connection.
            bool isLocal = IsLocalInterface(ip);

            WmiConnection connection;
            if (isLocal)
            {
                connection = new WmiConnection();
            }
            else
            {
                HostCredentials credentials = hostsDataAccess.GetCredentials();
                if (credentials == null)
                    return (OperationStatusInfo.Error_UnableToGetValidCredentials, ip, hostname);
                string fullUserName = credentials.DomainName == null ? credentials.Username : credentials.DomainName + "\\" + credentials.Username;
                connection = new WmiConnection(address, fullUserName, credentials.Password);
            }

            logger.SecureLogDebug($"ProcessAddress(): WmiConnection has been initialized for: {address:secure}");

            try
            {   
                string agentVersion = null;
                try
                {
                    connection.Connect();

                    await intermediateProgressReport(1);

                    // Returns null when the agent is absent; that null is stored as the host's
                    // agent version.
                    agentVersion = connection.GetInstalledApplicationVersion(localAgentName, isLocal);

                    logger.LogDebug("ProcessAddress(): agentVersion returned via WmiConnection is " + agentVersion);

                    // Only reached when neither the input nor DNS supplied a name.
                    if (hostname == null)
                    {
                        hostname = connection.GetComputerName();

                        logger.SecureLogDebug($"ProcessAddress(): hostname returned via WmiConnection is {hostname:secure}");
                    }
                }
                catch (COMException e) when (e.HResult == -2147023174)
                {
                    logger.LogError("ProcessAddress(): cannot establish WMI connection");
                    // The status returned comes from the HResult filter on this catch, not from
                    // the exception type.
                    return (OperationStatusInfo.Error_WmiUnavailable, ip, hostname);
                }
                catch (UnauthorizedAccessException)
                {
                    // Access denial does not abort: the host is still registered, with a null
                    // agent version and whatever host name is known.
                    logger.LogError("ProcessAddress(): wrong credentials or user does not have permissions to use WMI");
                    await intermediateProgressReport(1);
                }
                catch (Exception e) 
                {   
                    logger.SecureLogError(e, $"ProcessAddress(): Unable to get agent version");
                    return (OperationStatusInfo.Error_UnknownOrUninstallable, ip, hostname);
                }

                await intermediateProgressReport(1);

                // The data layer reports through the out flag whether the registered host already
                // carried agent data, and that turns a success into a warning status.
                hostsDataAccess.InsertOrUpdateHost(hostname, ip, agentVersion, out bool containsLdaOnRegister);

                if (containsLdaOnRegister)
                    return (OperationStatusInfo.Ldi_PortalCanContainOldLdvInfo, ip, hostname);

                return (OperationStatusInfo.Success, ip, hostname);
            }            
            catch(Exception e)
            {
                // Covers failures after the WMI step, mainly from InsertOrUpdateHost.
                logger.SecureLogError(e, $"ProcessAddress(): Exception occured");
                return (OperationStatusInfo.Failure, ip, hostname);
            }
        }

        /// <summary>
        /// With a null ip, Contains finds nothing, so the host is treated as remote.
        /// </summary>
        private bool IsLocalInterface(IPAddress ip) =>
            NetworkInterface.GetAllNetworkInterfaces()
                .Where(network => network.OperationalStatus == OperationalStatus.Up)
                .SelectMany(network => network.GetIPProperties().UnicastAddresses)
                .Where(ipData => ipData.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(ipData => ipData.Address)
                .Contains(ip)
        ;

        /// <summary>
        /// Brings the agent on a stored host up to the version recorded in the data layer. An older
        /// installed copy is uninstalled before the fresh install. The finally block writes the
        /// resulting version back whenever it differs from what was stored for the host.
        /// </summary>
        public async Task<(OperationStatusInfo, IPAddress, String)> InstallOrUpgrade(int id, Action<int> intermediateProgressReport)
        {
            WmiConnection connection = InitConnectionById(id, out OperationStatusInfo? operationStatusInfo, out HostViewModel host, out bool isLocal, out HostCredentials credentials);

            IPAddress ip = host != null ? IPAddress.Parse(host.IpAddress) : null;
            string hostname = host?.HostName;

            // Checked before the InitConnectionById result, so a missing package is reported even
            // when the host lookup failed.
            if (!File.Exists(packagePath))
            {
                logger.LogError($"InstallOrUpgrade(): Unable to find agent package at {packagePath}");
                return (OperationStatusInfo.Error_LdaPackageNotFound, ip, hostname);
            }

            // Here the connection is null, because InitConnectionById could not build it.
            if (operationStatusInfo != null)
                return (operationStatusInfo.Value, ip, hostname);

            bool needsUpdate = false;
            string installed = null;
            try
            {
                connection.Connect();
                installed = connection.GetInstalledApplicationVersion(localAgentName, isLocal);
                intermediateProgressReport(1);

                // Compared with the stored host record, so the finally block corrects the database
                // even when the method returns early below.
                needsUpdate = host.AgentVersion != installed;
                // Example: installed "2.1.0" and stored "2.0.5" gives no action; installed null or
                // an unparsable version always proceeds.
                if (IsUpToDate(installed, out string storedVersion))
                    return (OperationStatusInfo.Info_LdaAlreadyActual, ip, hostname);

                intermediateProgressReport(1);

                string targetPackagePath;
                if (isLocal)
                {
                    // The local copy goes to the temp folder. If the copy fails, the installer
                    // runs straight from the bundled package.
                    targetPackagePath = Path.Combine(Path.GetTempPath(), ldaPackageFileName);
                    try
                    {
                        File.Copy(packagePath, targetPackagePath, true);
                    }
                    catch
                    {
                        targetPackagePath = packagePath;
                    }
                }                    
                else
                {
                    // By the usual Windows convention ADMIN$ points at the Windows directory, so
                    // this path names, from the remote host's side, the file that CopyMsiToHost
                    // writes to ADMIN$\Temp.
                    targetPackagePath = Path.Combine(connection.GetWindowsDirPath(), "Temp", ldaPackageFileName);

                    // A non-null result means the staging failed; it is returned as the method's
                    // status.
                    OperationStatusInfo? copyStatus = CopyMsiToHost($@"\\{ip}\ADMIN$\Temp", credentials);
                    if (copyStatus.HasValue)
                        return (copyStatus.Value, ip, hostname);
                }

                if (installed != null)
                {
                    // When an agent is present, this first call is handled as a removal, with its
                    // result codes mapped in the switch below.
                    uint? uninstallationStatusCode = connection.InstallOrUninstallLocalDeviceAgent(ip, isLocal, targetPackagePath);

                    // Waits three seconds between the removal and the second installer call.
                    await Task.Delay(3000);

                    switch (uninstallationStatusCode)
                    {
                        case 0:
                            // The removal is recorded right away, and the finally block later
                            // writes whatever version the install reaches.
                            hostsDataAccess.SetAgentVersion(id.ToString(), null);
                            installed = null;
                            needsUpdate = true;
                            break;
                        case 1601:
                            logger.LogError($"InstallOrUpgrade(): user does not have permissions to uninstall local agent");
                            return (OperationStatusInfo.Err_InsufficientPermissionForRemoval, ip, hostname);
                        default:
                            logger.LogError($"InstallOrUpgrade(): uninstallation failed with status code {uninstallationStatusCode}");
                            return (OperationStatusInfo.Err_LdaRemovalFailed, ip, hostname);
                    }
                }

                intermediateProgressReport(1);
                // Second call on the same package, handled as the installation.
                uint? installationStatusCode = connection.InstallOrUninstallLocalDeviceAgent(ip, isLocal, targetPackagePath);

                switch (installationStatusCode) {
                    case 0:
                        // A successful install is recorded as the stored target version, not
                        // re-read from the host.
                        installed = storedVersion;
                        needsUpdate = true;
                        return (OperationStatusInfo.Success, ip, hostname);
                    case 2:
                        logger.LogError("InstallOrUpgrade(): remote copy of MSI package is not found in " + targetPackagePath);
                        return (OperationStatusInfo.Err_LdaPackageNotFoundRemote, ip, hostname);
                    case 1601:
                        logger.LogError($"InstallOrUpgrade(): user does not have permissions to install local agent");
                        return (OperationStatusInfo.Err_InsufficientPermission, ip, hostname);
                    default:
                        logger.LogError($"InstallOrUpgrade(): installation failed with status code {installationStatusCode}");
                        return (OperationStatusInfo.Err_LdaInstallationFailed, ip, hostname);
                }
            } 
            catch (COMException e) when (e.HResult == -2147023174)
            {
                logger.LogError("InstallOrUpgrade(): cannot establish WMI connection");
                return (OperationStatusInfo.Error_WmiUnavailable, ip, hostname);
            }
            catch (UnauthorizedAccessException)
            {
                logger.LogError("InstallOrUpgrade(): wrong credentials or user does not have permissions to use WMI");
                return (OperationStatusInfo.Error_WmiAccessDenied, ip, hostname);
            }
            catch (Exception e)
            {
                logger.SecureLogError(e, $"InstallOrUpgrade(): Unable to install agent at host");
                return (OperationStatusInfo.Error_UnknownOrUninstallable, ip, hostname);
            }
            finally
            {
                // Runs on every exit after InitConnectionById succeeded, including early returns
                // and caught exceptions.
                if (needsUpdate)
                    hostsDataAccess.SetAgentVersion(id.ToString(), installed);                
            }
        }

        /// <summary>
        /// Removes the agent from a stored host and returns ip and hostname through out parameters.
        /// The package is staged first because removal runs through the same installer call that
        /// takes a package path.
        /// </summary>
        public OperationStatusInfo Uninstall(int id, Action<int> intermediateProgressReport, out IPAddress ip, out string hostname)
        {
            WmiConnection connection = InitConnectionById(id, out OperationStatusInfo? operationStatusInfo, out HostViewModel host, out bool isLocal, out HostCredentials credentials);

            ip = host != null ? IPAddress.Parse(host.IpAddress) : null;
            hostname = host?.HostName;

            // This check returns before any WMI work when the lookup or credentials failed.
            if (operationStatusInfo != null)
                return (OperationStatusInfo)operationStatusInfo;

            bool needsUpdate = false;
            string installed = null;

            try
            {
                connection.Connect();

                string targetPackagePath;
                if (isLocal)
                {
                    targetPackagePath = Path.Combine(Path.GetTempPath(), ldaPackageFileName);
                    try
                    {
                        File.Copy(packagePath, targetPackagePath, true);
                    }
                    catch
                    {
                        targetPackagePath = packagePath;
                    }
                }
                else
                {
                    targetPackagePath = Path.Combine(connection.GetWindowsDirPath(), "Temp", ldaPackageFileName);

                    OperationStatusInfo? copyStatus = CopyMsiToHost($@"\\{ip}\ADMIN$\Temp", credentials);
                    if (copyStatus.HasValue)
                        return (OperationStatusInfo)copyStatus;
                }

                // One step of 2 covers both connecting and staging.
                intermediateProgressReport(2);
                uint? uninstallationStatusCode = null;
                installed = connection.GetInstalledApplicationVersion(localAgentName, isLocal);

                // With no agent installed the installer is never run, so the status code stays
                // null and maps to Err_LdaUninstallNotNecessary.
                if (installed != null) {
                    uninstallationStatusCode = connection.InstallOrUninstallLocalDeviceAgent(ip, isLocal, targetPackagePath);
                    if (uninstallationStatusCode == 0)
                        installed = null;
                }

                // Keeps the stored version in line with the host, for example clearing a stale
                // version when the agent turns out to be missing already.
                needsUpdate = host.AgentVersion != installed;

                switch (uninstallationStatusCode)
                {
                    case 0:
                        hostsDataAccess.SetAgentVersion(id.ToString(), null);
                        return OperationStatusInfo.Success;
                    case 1601:
                        logger.LogError($"Uninstall(): user does not have permissions to uninstall local agent");
                        return OperationStatusInfo.Err_InsufficientPermissionForRemoval;
                    case null:
                        logger.LogError($"Uninstall(): no local agent on remote host");
                        return OperationStatusInfo.Err_LdaUninstallNotNecessary;
                    default:
                        logger.LogError($"Uninstall(): uninstallation failed with status code {uninstallationStatusCode}");
                        return OperationStatusInfo.Err_LdaRemovalFailed;
                }                   
            }
            catch (COMException e) when (e.HResult == -2147023174)
            {
                logger.LogError("Install(): cannot establish WMI connection");
                return OperationStatusInfo.Error_WmiUnavailable;
            }
            catch (UnauthorizedAccessException)
            {
                logger.LogError("Install(): wrong credentials or user does not have permissions to use WMI");
                return OperationStatusInfo.Error_WmiAccessDenied;
            }
            catch (Exception e)
            {
                logger.SecureLogError(e, $"Uninstall(): Unable to uninstall agent from host, ip = {ip:secure}, host = {host:secure}");
                return OperationStatusInfo.Error_UnknownOrUninstallable;
            }
            finally
            {
                // Mirrors InstallOrUpgrade: the corrected version is saved whenever it differs
                // from the stored record.
                if (needsUpdate)
                    hostsDataAccess.SetAgentVersion(id.ToString(), installed);                
            }            
        }
        /// <summary>
        /// Reads the target version from the data layer and passes it back through stored, even
        /// when the method returns false.
        /// </summary>
        private bool IsUpToDate(string version, out string stored)
        {
            stored = hostsDataAccess.GetStoredLocalAgentVersion();

            // No installed agent always counts as out of date.
            if (version == null)
                return false;

            try
            {
                // A null or malformed stored version makes Version.Parse throw, so the method
                // reports not up to date and the install goes ahead.
                return Version.Parse(version) >= Version.Parse(stored);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the package to a share by mapping it as a temporary drive with the host
        /// credentials. Returns null on success, otherwise a status for the caller to return.
        /// </summary>
        private OperationStatusInfo? CopyMsiToHost(string remotePath, HostCredentials credentials)
        {
            NetworkDrive drive = null;
            try
            {
                string fullUserName = credentials.DomainName == null ? credentials.Username : credentials.DomainName + "\\" + credentials.Username;
                
                drive = networkDriveProvider.ClaimDrive(remotePath, fullUserName, credentials.Password);

                // Overwrites any earlier copy under the same file name on the share.
                File.Copy(packagePath, Path.Combine(drive.LocalDriveName, ldaPackageFileName), true);
                return null;
            }
            catch (Win32Exception e)
            {
                logger.SecureLogError(e, $"CopyMsiToHost(): error while claiming drive, status code {e.NativeErrorCode}");
                // Native errors from claiming the drive are mapped to statuses; unlisted codes
                // become WmiError_UnknownError.
                return e.NativeErrorCode switch
                {
                    // Access to computer's share is denied
                    5 => OperationStatusInfo.WmiError_AccessDeniedBySmbSharesRestrictions,
                    // Wrong credentials specified
                    1326 => OperationStatusInfo.WmiError_IncorrectCredentials,
                    // There is already a WMI connection to the remote device with other credentials
                    1216 => OperationStatusInfo.WmiError_IncorrectCredentials,
                    2202 => OperationStatusInfo.WmiError_IncorrectCredentials,
                    // File/server==host is not found
                    53 => OperationStatusInfo.WmiError_HostNotReachable,
                    487 => OperationStatusInfo.WmiError_HostNotReachable,
                    1203 => OperationStatusInfo.WmiError_HostNotReachable,                    
                    1205 => OperationStatusInfo.WmiError_HostNotReachable,
                    1206 => OperationStatusInfo.WmiError_HostNotReachable,
                    1208 => OperationStatusInfo.WmiError_HostNotReachable,
                    1222 => OperationStatusInfo.WmiError_HostNotReachable,
                    // Any other error that are not so important
                    _ => OperationStatusInfo.WmiError_UnknownError,
                };
            }
            catch (IOException e)
            {
                logger.SecureLogError(e, $"CopyMsiToHost(): error while copying file, status code {e.HResult}");
                // HResults from the file copy are mapped the same way, with unlisted values
                // treated as unknown.
                return e.HResult switch
                {
                    -2147024891 => OperationStatusInfo.WmiError_AccessDeniedBySmbSharesRestrictions,
                    -2147024843 => OperationStatusInfo.WmiError_HostNotReachable,                    
                    -2147023570 => OperationStatusInfo.WmiError_IncorrectCredentials,
                    // Any other error that are not so important
                    _ => OperationStatusInfo.WmiError_UnknownError,
                };
            }
            catch (Exception e)
            {
                logger.SecureLogError(e, $"CopyMsiToHost(): error {e.HResult}");
                return OperationStatusInfo.WmiError_UnknownError;
            }
            finally
            {
                // Forced unmapping always runs once a drive was claimed, and its errors are
                // ignored so they cannot replace the status already chosen.
                try
                {
                    drive?.UnmapDrive(force: true);
                }
                catch { }
            }
        }

        /// <summary>
        /// Loads the host, decides local versus remote and builds a WmiConnection that is not yet
        /// connected. A null return always comes with a non-null status. The credential case still
        /// fills host and isLocal, so callers can report the address and name.
        /// </summary>
        private WmiConnection InitConnectionById(int id, out OperationStatusInfo? operationStatusInfo, out HostViewModel host, out bool isLocal, out HostCredentials credentials) 
        {
            try {
                host = hostsDataAccess.GetHostById(id);
                credentials = null;
                WmiConnection connection = null;

                // A missing host or a malformed stored address throws here and ends in the Failure
                // branch below.
                isLocal = IsLocalInterface(IPAddress.Parse(host.IpAddress));
                if (isLocal)
                    connection = new WmiConnection();
                else {
                    credentials = hostsDataAccess.GetCredentials();
                    if (credentials == null)
                    {
                        operationStatusInfo = OperationStatusInfo.Error_UnableToGetValidCredentials;
                        return null;
                    }

                    string fullUserName = credentials.DomainName == null ? credentials.Username : credentials.DomainName + "\\" + credentials.Username;
                    connection = new WmiConnection(host.IpAddress, fullUserName, credentials.Password);
                }
                // A null status tells callers the connection can be used.
                operationStatusInfo = null;
                return connection;
            } 
            catch(Exception e) 
            {
                // Every out parameter is reset, so callers see a null host and a null ip and
                // hostname.
                logger.SecureLogError(e, $"InitConnectionById() failed");
                operationStatusInfo = OperationStatusInfo.Failure;
                isLocal = false;
                host = null;
                credentials = null;
                return null;
            }
        }
    }
}
