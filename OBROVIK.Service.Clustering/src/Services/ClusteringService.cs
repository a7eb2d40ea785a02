/*
 * Backs the clustering endpoints by listing registered instances, sending stop or restart requests
 * to instances, and building zip downloads of log files. For a multi-instance download, this
 * instance's logs come from the log retriever and are zipped in memory, while each other requested
 * instance is asked over HTTP for its own zip. Each per-instance zip then becomes one entry of an
 * outer zip. Every stream the class builds is a MemoryStream rewound to position 0 before it is
 * passed on.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Clustering;
using OBROVIK.Service.Clustering.Models;
using OBROVIK.Utility.Clustering;
using OBROVIK.Utility.Common.Compression;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.Communication.Routes;
using OBROVIK.Utility.DomainModel.Clustering;
using OBROVIK.Utility.FileStorage;
using OBROVIK.Utility.FileStorage.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace OBROVIK.Service.Clustering.Services
{
    public interface IClusteringService
    {
        InstanceListResponse GetInstancelist();

        bool HaltInstance(HaltInstanceRequest request, bool restart);

        FileStreamResult DownloadInstanceLogs(DownloadInstanceLogsRequest request);

        FileStreamResult DownloadCurrentInstanceLogs(int lastNLogs);
    }

    public class ClusteringService : IClusteringService
    {
        private IClusteringDataAccess _clusteringDataAccess;

        private IInstanceManager _instanceManager;
        private ILogRetriever _logRetriever;

        private ILogger<IClusteringService> _logger;

        public ClusteringService(ILogger<IClusteringService> logger, IClusteringDataAccess dataAccess, IInstanceManager instanceManager, ILogRetriever logRetriever)
        {
            _logger = logger;
            _clusteringDataAccess = dataAccess;
            _instanceManager = instanceManager;
            _logRetriever = logRetriever;
        }

        /// <summary>
        /// Example: for instances A, B and C, where A is this instance, A's logs are read locally
        /// and A is dropped from request.Instances, leaving B and C to be fetched over HTTP; if C
        /// fails, the result holds only ALogs.zip and BLogs.zip.
        /// </summary>
        public FileStreamResult DownloadInstanceLogs(DownloadInstanceLogsRequest request)
        {
            _logger.LogDebug($"{nameof(ClusteringService)}.{nameof(DownloadInstanceLogs)} for instance ids {string.Join(", ", request.Instances)}");
            var zipLogs = new List<LogZip>();
            // This instance is served from local logs rather than over HTTP, so it is handled
            // first and then filtered out of the list.
            if (request.Instances.Contains(_instanceManager.InstanceID))
            {
                _logger.LogDebug($"{nameof(ClusteringService)}.{nameof(DownloadInstanceLogs)} downloading instance logs for *this* instance {_instanceManager.InstanceID}");
                var logs = GetCurrentInstanceLogs(request.LastN);
                var zip = new LogZip { InstanceId = _instanceManager.InstanceID, ZippedLogs = GetZippedLogs(logs) };
                zipLogs.Add(zip);

                //filter this out
                request.Instances = request.Instances.Where(x => x != _instanceManager.InstanceID);
            }

            var instanceInfo = new List<InstanceInfo>();
            // The guard skips the data access call when only this instance was requested; the list
            // then stays empty and the loop does nothing.
            if (request.Instances.Count() > 0)
            {
                instanceInfo = _clusteringDataAccess.GetInstanceInfo(request.Instances).ToList();
            }
            foreach (var info in instanceInfo)
            {
                _logger.LogDebug($"{nameof(ClusteringService)}.{nameof(DownloadInstanceLogs)} requesting {info.InstanceId} for logs");
                // Logs are fetched on each instance's ReplicaPort, while HaltInstance addresses
                // the MasterPort.
                var url = ClusteringRoutes.GetInstanceDownloadUrl(info.Protocol, info.IpAddress, info.ReplicaPort, request.LastN);
                Stream stream = null;
                try
                {
                    // Result blocks until the response arrives, so instances are contacted one
                    // after another.
                    using (var response = PostHelper.GetRequestAsStream(url).Result)
                    {
                        // Throwing here sends a non-OK status down the same log-and-skip path as a
                        // network failure.
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            throw new Exception($"Bad request from {url}");
                        }
                        // The body is copied out because the response is disposed when this using
                        // block ends, and the copy must outlive it until the outer zip is written.
                        stream = new MemoryStream();
                        response.Content.CopyToAsync(stream).Wait();
                        // Rewound so a later read starts at the first copied byte rather than at
                        // the end.
                        stream.Position = 0;
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"{nameof(ClusteringService)}.{nameof(DownloadInstanceLogs)} failed to retrieve logs for instance {info.InstanceId}");
                    // A failing instance is logged and left out of the package, and the download
                    // still goes ahead with the others.
                    continue;
                }
                zipLogs.Add(new LogZip { InstanceId = info.InstanceId, ZippedLogs = stream });
                _logger.LogDebug($"{nameof(ClusteringService)}.{nameof(DownloadInstanceLogs)} logs retrieved for instance {info.InstanceId}");
            }
            // With an empty list the outer package is still built and returned, not an error.
            return new FileStreamResult(GetZipPackage(zipLogs), "application/zip");
        }

        public FileStreamResult DownloadCurrentInstanceLogs(int lastNLogs)
        {
            _logger.LogDebug($"{nameof(ClusteringService)}.{nameof(DownloadCurrentInstanceLogs)} downloading last {lastNLogs} for *this* instance");
            // Returns this instance's logs as one flat zip, the same form that
            // DownloadInstanceLogs nests for the local instance.
            var logs = _logRetriever.GetLogs(lastNLogs);
            return new FileStreamResult(GetZippedLogs(logs), "application/zip");
        }

        /// <summary>
        /// Returns information about all registered instances
        /// </summary>
        /// <returns></returns>
        public InstanceListResponse GetInstancelist()
        {
            _logger.LogDebug($"{nameof(ClusteringService)}.GetInstanceList getting instance list");
            var instances = _clusteringDataAccess.GetInstanceList();
            return new InstanceListResponse { Instances = instances };
        }

        /// <summary>
        /// halts OBROVIK on selected instances
        /// </summary>
        /// <param name="request">list of instances to halt</param>
        /// <returns>true if instances were reached</returns>
        public bool HaltInstance(HaltInstanceRequest request, bool restart)
        {
            _logger.LogDebug($"{nameof(ClusteringService)}.HaltInstances for instance ids {string.Join(", ", request.InstanceIds)}");
            var instances = _clusteringDataAccess.GetInstanceInfo(request.InstanceIds);
            // Stop and restart differ only in the final path segment, and both go to each
            // instance's MasterPort.
            var urls = restart ? instances.Select(x => $"{x.Protocol}://{x.IpAddress}:{x.MasterPort}/service-registry/restart") : instances.Select(x => $"{x.Protocol}://{x.IpAddress}:{x.MasterPort}/service-registry/shutdown");
            foreach (var url in urls)
            {
                _logger.SecureLogDebug($"ClusteringService.HaltInstances sending halt request to instance {url:secure}");
                // The outcome of each post is not inspected, and the return value does not depend
                // on it.
                PostHelper.PostRequest(url);
            }

            // Only a stop passes the ids on to the data access layer, whose result becomes the
            // return value; a restart returns true.
            if (!restart)
            {
                _logger.LogDebug($"{nameof(ClusteringService)}.HaltInstances deleting instances {string.Join(", ", request.InstanceIds)}");
                return _clusteringDataAccess.HaltInstance(request.InstanceIds, false);
            }

            // result not required
            return true;
        }

        /// <summary>
        /// Converts list of files to a zip stream
        /// </summary>
        /// <param name="logFiles">the files to place in the zip</param>
        /// <returns>the zip stream</returns>
        private Stream GetZippedLogs(IEnumerable<LogFile> logFiles)
        {
            _logger.LogDebug($"{nameof(ClusteringService)}.{nameof(GetZippedLogs)} converting {logFiles.Count()} logs to zip stream");
            var memoryStream = new MemoryStream();
            // The using block closes the writer before the stream is rewound and returned, so the
            // stream is handed out only after all entries are written.
            using (var writer = new FrameworkZipService().CreateZipWriter(memoryStream))
            {
                foreach (var file in logFiles)
                {
                    _logger.LogDebug($"{nameof(ClusteringService)}.GetZipperLogs adding {file.Name} to zip stream");
                    writer.Add(file.Name, file.Stream);
                }
            }
            memoryStream.Position = 0;
            return memoryStream;
        }

        /// <summary>
        /// Nests each per-instance zip as an entry of a new outer zip, in list order.
        /// </summary>
        private Stream GetZipPackage(IEnumerable<LogZip> zips)
        {
            _logger.LogDebug($"{nameof(ClusteringService)}.{nameof(GetZipPackage)} converting {zips.Count()} zipped logs to master zip stream");
            var memoryStream = new MemoryStream();
            using (var writer = new FrameworkZipService().CreateZipWriter(memoryStream))
            {
                foreach (var logs in zips)
                {
                    _logger.LogDebug($"{nameof(ClusteringService)}.{nameof(GetZipPackage)} adding {logs.InstanceId} logs to master zip");
                    // Example: instance id node1 gives the entry name node1Logs.zip.
                    writer.Add($"{logs.InstanceId}Logs.zip", logs.ZippedLogs);
                }
            }
            memoryStream.Position = 0;
            return memoryStream;
        }

        /// <summary>
        /// Returns the last N logs from "this" instance.
        /// </summary>
        /// <param name="lastNLogs"></param>
        /// <returns>List of log files</returns>
        private IEnumerable<LogFile> GetCurrentInstanceLogs(int? lastNLogs)
        {
            _logger.LogDebug($"{nameof(ClusteringService)}.{nameof(GetCurrentInstanceLogs)} getting {lastNLogs} logs from *this* instance");
            // LastN may be null here and is passed to the retriever unchanged.
            return _logRetriever.GetLogs(lastNLogs);
        }
    }
}
