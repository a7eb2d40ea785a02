/*
 * Watches single-point communication for the gateway. A run continues only if its job name matches
 * the configured system-level monitor job and single-point mode is on. It then logs any CLOSE_WAIT
 * TCP connections and tries to reach DORDALIX through the single-point proxy, falling back to the
 * ordinary proxy when that fails. The stone is restarted only when the single-point path fails
 * while the ordinary proxy succeeds, and TCP statistics are logged afterwards. Exceptions from
 * either attempt are caught and logged, so a failed attempt simply counts as unsuccessful.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.Communication.Proxy;
using SyreVo.Utility.DomainModel.GWSetup;
using Quartz;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs
{
    public class StoneCheckJob : IClusteredJob
    {
        /// <summary>
        /// Resolved when the job instance is created and shared by Execute and the logging helpers.
        /// </summary>
        private readonly ILogger<StoneCheckJob> logger = IoC.Instance().Get<ILogger<StoneCheckJob>>();

        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.StoneCheckScheduler;

        public async Task Execute(IJobExecutionContext context)
        {
            // A trigger whose job name differs from the configured monitor job ID removes its own
            // trigger and stops, so only the configured job does the check.
            if (context.JobDetail.Key.Name != GetCorrectJobName())
            {
                // UnscheduleJob returns whether the trigger was removed; that flag is what the
                // warning prints.
                var r = await context.Scheduler.UnscheduleJob(context.Trigger.Key);
                this.logger.LogWarning(string.Format("StoneCheckJob: Unscheduled job: {0}", r));
                return;
            }

            var gatewayDataAccess = IoC.Instance().Get<IGatewayDataAccess>();
            ConnectionModel connectionModel = gatewayDataAccess.GetGatewayConnectionModel();

            // A null connection model counts as single-point mode being off, and the run returns
            // without logging.
            if (!(connectionModel?.SinglePointCommunication ?? false)) { return; }

            this.logger.LogDebug("StoneCheckJob: started");
            // Runs before any communication attempt, so open CLOSE_WAIT sockets are recorded even
            // when both attempts later fail.
            LogTcpConnectionsIfCloseWaitConnectionExist();

            IGatewayService gatewayService = IoC.Instance().Get<IGatewayService>();
            var successfulWithStone = false;
            var successfulWithoutStone = false;
            try
            {
                // First attempt goes through the single-point proxy; an exception here leaves
                // successfulWithStone false.
                GWProxy gWProxy = gatewayService.GetSinglePointProxy();
                successfulWithStone = await CommunicateWithDORDALIX(gatewayService, gWProxy);
                this.logger.LogDebug(string.Format("StoneCheckJob: Communication successful - stone: {0}", successfulWithStone));
            }
            catch (Exception ex)
            {
                this.logger.SecureLogError(ex, $"StoneCheckJob: Communication error: stone");
            }

            // The ordinary proxy is tried only after the single-point attempt has failed, so
            // successfulWithoutStone stays false whenever the stone works.
            if (!successfulWithStone)
            {
                try
                {
                    GWProxy gWProxy = gatewayService.GetProxy();
                    successfulWithoutStone = await CommunicateWithDORDALIX(gatewayService, gWProxy);
                    this.logger.LogDebug(string.Format("StoneCheckJob: Communication successful - proxy: {0}", successfulWithoutStone));
                }
                catch (Exception ex)
                {
                    this.logger.SecureLogError(ex, $"StoneCheckJob: Communication error: proxy");
                }
            }

            // Cases: stone succeeds gives no restart; stone and proxy both fail gives no restart;
            // only stone failing with proxy succeeding restarts. The operator is the
            // non-short-circuit &, which on two bools gives the same result as &&.
            if (!successfulWithStone & successfulWithoutStone)
            {
                // The restart outcome is written at error level together with the connection model
                // that was used.
                bool result = gatewayService.RestartStone(connectionModel);
                this.logger.LogError(string.Format("StoneCheckJob: Stone was restarted - {0}", result));

                // Called with no argument, so fresh IP properties are read after the restart.
                LogTcpStatistics();
            }
            this.logger.LogDebug("StoneCheckJob: finished");
        }

        /// <summary>
        /// Reads the job ID stored for the SinglePointCommunicationMonitorJob system-level type;
        /// Execute compares it with the running job's key name.
        /// </summary>
        private string GetCorrectJobName()
        {
            var commonDataAccess = IoC.Instance().Get<ICommonDataAccess>();
            return commonDataAccess.GetSystemLevelQuartzJob(OBROVIK.DataAccess.Data.Common.Model.SystemLevelQuartzJobType.SinglePointCommunicationMonitorJob).QuartzJobID;
        }

        /// <summary>
        /// Success means the response carries a non-empty AgentId; a null response or null
        /// AgentDetails counts as failure. Exceptions pass to the caller's catch.
        /// </summary>
        private async Task<bool> CommunicateWithDORDALIX(IGatewayService gatewayService, GWProxy gWProxy)
        {
            var CommandRequestResponse = await gatewayService.GetAgentDataFromDORDALIX(gWProxy);
            return !string.IsNullOrEmpty(CommandRequestResponse?.AgentDetails?.AgentId);
        }

        private void LogTcpConnectionsIfCloseWaitConnectionExist()
        {
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            // Collects the remote endpoints of every active TCP connection in CloseWait state.
            var closeWaitConnections = ipGlobalProperties.GetActiveTcpConnections()
                .Where(connection => connection.State == TcpState.CloseWait)
                .Select(connection => connection.RemoteEndPoint).ToList();

            if (closeWaitConnections.Count > 0)
            {
                // Each endpoint is formatted as address:port, with the address marked by the
                // secure format specifier.
                var text = closeWaitConnections.Select(x => SecureLoggerExtension.FormatAsSecureString($"{x.Address:secure}:{x.Port}"));
                // The doubled braces print literal braces around the joined list, e.g. "CLOSE_WAIT
                // connections are detected (2): {a, b}".
                this.logger.SecureLogError($"CLOSE_WAIT connections are detected ({closeWaitConnections.Count}): {{{string.Join(", ", text)}}}");
                LogTcpStatistics(ipGlobalProperties);
            }
        }

        private void LogTcpStatistics(IPGlobalProperties ipGlobalProperties = null)
        {
            // Reuses the instance passed from the CLOSE_WAIT check, or reads a new one when called
            // without an argument.
            ipGlobalProperties = ipGlobalProperties ?? IPGlobalProperties.GetIPGlobalProperties();
            LogTcpStatisticsInternal("IPv4 statistics:", ipGlobalProperties.GetTcpIPv4Statistics());
            LogTcpStatisticsInternal("IPv6 statistics:", ipGlobalProperties.GetTcpIPv6Statistics());

            // Writes one secure error entry per address family: the heading followed by one
            // tab-indented line per TcpStatistics counter.
            void LogTcpStatisticsInternal(string message, TcpStatistics arg_tcpStatistics)
            {
                this.logger.SecureLogError($"{message}"
                     , $"\tConnectionsAccepted: {arg_tcpStatistics.ConnectionsAccepted}"
                     , $"\tConnectionsInitiated: {arg_tcpStatistics.ConnectionsInitiated}"
                     , $"\tCumulativeConnections: {arg_tcpStatistics.CumulativeConnections}"
                     , $"\tCurrentConnections: {arg_tcpStatistics.CurrentConnections}"
                     , $"\tErrorsReceived: {arg_tcpStatistics.ErrorsReceived}"
                     , $"\tFailedConnectionAttempts: {arg_tcpStatistics.FailedConnectionAttempts}"
                     , $"\tMaximumConnections: {arg_tcpStatistics.MaximumConnections}"
                     , $"\tMaximumTransmissionTimeout: {arg_tcpStatistics.MaximumTransmissionTimeout}"
                     , $"\tMinimumTransmissionTimeout: {arg_tcpStatistics.MinimumTransmissionTimeout}"
                     , $"\tResetConnections: {arg_tcpStatistics.ResetConnections}"
                     , $"\tResetsSent: {arg_tcpStatistics.ResetsSent}"
                     , $"\tSegmentsReceived: {arg_tcpStatistics.SegmentsReceived}"
                     , $"\tSegmentsResent: {arg_tcpStatistics.SegmentsResent}"
                     , $"\tSegmentsSent: {arg_tcpStatistics.SegmentsSent}");
            }
        }
    }
}
