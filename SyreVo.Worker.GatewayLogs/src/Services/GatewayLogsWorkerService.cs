/*
 * Builds two zip packages, gateway log files and recent audit entries, and posts each to the
 * gateway's REST endpoint under its agent ID. Log files come from two log folders, and audit rows
 * from the last seven days become one CSV file. Each public post method builds its stream first
 * and hands it to Post. Post disposes the stream, loads the gateway settings, sets up the client
 * with a refresh-token request and maps the outcome to a status.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

using OBROVIK.Utility.Common.Compression;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.Communication;
using SyreVo.Utility.Communication.Abstract;
using SyreVo.Utility.DomainModel.AccessToken;
using SyreVo.Utility.DomainModel.AccessToken.Enum;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Worker.GatewayLogs.Services.Abstract;
using SyreVo.Worker.GatewayLogs.Services.Internal;
using SyreVo.Worker.GatewayLogs.Services.Internal.LogContainers;
using SyreVo.Worker.GatewayLogs.Services.Internal.LogFinders;

namespace SyreVo.Worker.GatewayLogs.Services
{
    /// <summary>
    /// Gathers the gateway's log files (agent log) and audit log entries into zip archives and posts them to DORDALIX
    /// under the registered agent.
    /// </summary>
    public class GatewayLogsWorkerService : IGatewayLogsWorkerService
    {
        private const string CLIENT_REF = "NETGATEWAY_AGENT";
        /// <summary>
        /// 50 × 1024 × 1024 = 52,428,800, passed to LogContainer as the package limit.
        /// </summary>
        private const long MaxLogPackageSize = 50L * 1024 * 1024;
        /// <summary>
        /// This one window serves both packages: the folder finders get it as their period, and
        /// audit entries are fetched from seven days before the current UTC time.
        /// </summary>
        private static readonly TimeSpan LogPeriod = TimeSpan.FromDays(7);

        private readonly ILogger<GatewayLogsWorkerService> _logger;
        private readonly IGatewayDataAccess _gatewayDataAccess;
        private readonly IOptions<AppSettings> _appSettings;

        public GatewayLogsWorkerService(ILogger<GatewayLogsWorkerService> logger, IGatewayDataAccess gatewayDataAccess, IOptions<AppSettings> appSettings)
        {
            _logger = logger;
            _gatewayDataAccess = gatewayDataAccess;
            _appSettings = appSettings;
        }

        public OperationStatusInfo PostAgentLogs()
        {
            // The zip is built before Post runs, so its failures escape Post's catch, and it is
            // built even when no gateway info exists. A faulted upload surfaces from .Result as an
            // AggregateException, which Post catches.
            return Post((client, info, request, stream) => client.PostAgentLog(info.AgentId, stream, request, null).Result, GetAgentLogZipStream(CultureInfo.InvariantCulture));
        }

        public OperationStatusInfo PostAuditLogs()
        {
            return Post((client, info, request, stream) => client.PostAgentAuditLog(info.AgentId, stream, request, null).Result, GetAuditLogZipStream());
        }

        public MemoryStream GetAgentLogZipStream(CultureInfo culture)
        {
            string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The finders search a log folder under the working directory and log/EnhanceLogs one
            // level above the assembly's folder.
            ILogFinder finder = new List<ILogFinder>
            {
                new FolderLogFinder(LogPeriod, Path.Combine(Directory.GetCurrentDirectory(), "log")),
                new FolderLogFinder(LogPeriod, Path.Combine(assemblyDirectory, "..", "log", "EnhanceLogs"))
            }.DecorateAsCombinedLogFinder();
            // Missing settings count as not secure, so the secure wrapper is skipped.
            if (_appSettings?.Value?.IsSecureMode == true)
            {
                finder = finder.DecorateAsSecureFinder();
            }

            using (var container = new LogContainer(new FrameworkZipService(), MaxLogPackageSize))
            {
                // Names are compared case-insensitively, and only the first source yielded under a
                // name is added; later duplicates are skipped.
                var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (ILogSource source in finder.EnumerateSources())
                {
                    if (!names.Add(source.Name))
                        continue;
                    try
                    {
                        container.Add(source.Name, source);
                    }
                    catch (LogContainerOverflowException)
                    {
                        // Adding stops at the first source that doesn't fit, even if smaller later
                        // files would.
                        _logger.LogWarning($"Agent log package is full: {source.Name} and later files are left out");
                        break;
                    }
                    catch (IOException ex)
                    {
                        // An unreadable file is logged and skipped, and the loop moves on to the
                        // next source.
                        _logger.LogWarning($"Log file {source.Name} can't be read: {ex.Message}");
                    }
                }
                // The stream is realized before the container is disposed; the caller owns it, and
                // Post disposes it.
                return container.RealizeStream();
            }
        }

        private MemoryStream GetAuditLogZipStream()
        {
            var csv = new StringBuilder();
            csv.AppendLine("TimeStamp,EventType,Outcome,UserName,Description");
            // A null result counts as no entries, which leaves a CSV with only the header row.
            foreach (GWAuditLogs log in _gatewayDataAccess.GetAuditLogs(DateTime.UtcNow.Subtract(LogPeriod)) ?? new List<GWAuditLogs>())
            {
                // Every field is quoted and inner quotes are doubled, so a description a "b"
                // becomes "a ""b""". Timestamps use the round-trip "o" format.
                csv.AppendLine(string.Join(",", new[] { log.timeStamp.ToString("o"), log.eventType.ToString(), log.outcome.ToString(), log.userName, log.description }
                    .Select(value => "\"" + (value ?? string.Empty).Replace("\"", "\"\"") + "\"")));
            }

            var stream = new MemoryStream();
            using (var writer = new FrameworkZipService().CreateZipWriter(stream))
            using (var content = new MemoryStream(Encoding.UTF8.GetBytes(csv.ToString())))
            {
                writer.Add("AuditLog.csv", content);
            }
            // The stream is rewound so the upload reads the archive from its first byte.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        private OperationStatusInfo Post(Func<IKFSGWClient, GatewaySettingsInfo, AccessTokenRequest, MemoryStream, bool> post, MemoryStream stream)
        {
            using (stream)
            {
                try
                {
                    GatewaySettingsInfo info = _gatewayDataAccess.GetGatewayInfo();
                    // Without stored gateway info nothing is sent, and the result is Failure.
                    if (info == null)
                    {
                        return OperationStatusInfo.Failure;
                    }

                    var client = KFSGWClient.Create(info.DeviceRestURL);
                    // A token renewed by the client is saved through the data access.
                    client.UpdateAccessTokenCallback = token => _gatewayDataAccess.UpdateAccessToken(token);
                    var request = new AccessTokenRequest
                    {
                        ClientId = info.AgentId,
                        ClientRef = CLIENT_REF,
                        GrantType = TokenGrantType.refresh_token,
                        RefreshToken = info.RefreshToken
                    };
                    // A true result maps to None and false to Failure; any exception becomes
                    // ConnectionError.
                    return post(client, info, request, stream) ? OperationStatusInfo.None : OperationStatusInfo.Failure;
                }
                catch (Exception ex)
                {
                    _logger.LogError("Posting gateway logs failed: " + ex);
                    return OperationStatusInfo.ConnectionError;
                }
            }
        }
    }
}
