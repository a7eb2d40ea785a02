/*
 * Runs a single stone.exe proxy as a child process and keeps it in stoneProcess. Start and Stop
 * share one lock. Start stops the tracked process, kills every process named stone, launches a new
 * one from the stoneproxy folder next to the assembly, and keeps it only if it is still alive. Any
 * unexpected exit, a failed start or a stuck stop calls TerminateReplica, which shuts down the
 * whole application. Secure mode turns off the debug flags and output capture.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Stone;

namespace SyreVo.Service.Gateway.Service
{
    public class StoneService : IStoneService
    {
        /// <summary>
        /// Used when the config or its Port is null.
        /// </summary>
        public const int DEFAULT_PROXY_PORT = 8081;

        /// <summary>
        /// BUFFER_SIZE, TIMEOUT and PENDING_QUEUE_SIZE are passed on the command line as -X, -T and
        /// -A.
        /// </summary>
        private const int BUFFER_SIZE = 8192;
        private const int TIMEOUT = 600;

        private const int PENDING_QUEUE_SIZE = 10000;

        private readonly bool isSecureMode;
        private readonly ILogger<StoneService> logger;

        private Process stoneProcess;
        private readonly object stoneProcessSyncRoot;

        public StoneService(ILogger<StoneService> logger)
        {
            this.logger = logger;
            // This is true unless IsSecureMode is explicitly false; when the options cannot be
            // resolved, the null comparison also gives true.
            isSecureMode =IoC.Instance().Get<IOptions<AppSettings>>()?.Value.IsSecureMode != false;
            // Start calls Stop while it holds this lock, and that works because C# locks are
            // reentrant on the same thread.
            this.stoneProcessSyncRoot = new object();
        }

        public bool StoneIsRunning
        {
            // False when no process is tracked or the tracked one has already exited.
            get { return stoneProcess?.HasExited == false; }
        }

        public bool Start(StoneConfig config, bool stopOnFailedStart = true)
        {
            lock (this.stoneProcessSyncRoot)
            {
                try
                {
                    logger.LogInformation($"Start: {DateTime.UtcNow}");

                    if (StoneIsRunning)
                    {
                        Stop();
                    }

                    // This kills every process named stone on the machine, including leftovers
                    // from earlier runs, so that the new instance can bind its port.
                    FindAndKillAllStoneProcesses();

                    if (TryStartStoneProcess(config, stopOnFailedStart, out var process))
                    {
                        logger.LogInformation("Start completed - true");
                        this.stoneProcess = process;
                        return true;
                    }

                    logger.LogWarning("Start completed - false");
                    return false;
                }
                catch (Exception e)
                {
                    logger.LogError("Start: " + e);
                    // Any exception during start shuts the application down before it is rethrown.
                    TerminateReplica(stoneProcess);
                    throw;
                }
            }
        }

        public void Stop()
        {
            lock (this.stoneProcessSyncRoot)
            {
                logger.LogInformation($"Stop stone: {DateTime.UtcNow}");

                // Start checks StoneIsRunning before calling Stop, so this throw only reaches
                // direct callers.
                if (this.stoneProcess == null)
                {
                    logger.LogError("Stop: Stone is not running");
                    throw new InvalidOperationException("Stop: Stone is not running");
                }

                logger.LogInformation("Stop");

                // The reads and handlers were only attached when secure mode is off, so they are
                // only detached in that case.
                if (!isSecureMode)
                {
                    this.stoneProcess.CancelErrorRead();
                    this.stoneProcess.CancelOutputRead();
                    this.stoneProcess.OutputDataReceived -= Stone_LogDebug;
                    this.stoneProcess.ErrorDataReceived -= Stone_LogError;
                }

                // Exited is removed before Kill so that this deliberate stop does not fire
                // Stone_Exited and shut down the application.
                this.stoneProcess.Exited -= Stone_Exited;
                this.stoneProcess.Kill();
                logger.LogInformation("Stop: WaitForExit");
                // If the process has not exited after 5 seconds, the whole application is stopped.
                if (!this.stoneProcess.WaitForExit(5000))
                {
                    logger.LogInformation("Stop: WaitForExit failed");
                    TerminateReplica(this.stoneProcess);
                }

                this.stoneProcess.Dispose();
                this.stoneProcess = null;
                logger.LogInformation("Stop: completed");
            }

        }

        private bool TryStartStoneProcess(StoneConfig config, bool stopOnFailedStart, out Process process)
        {
            var stoneProcessDir = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "stoneproxy");
            var stoneExe = Path.Combine(stoneProcessDir, "stone.exe");

            // For example, with no config, debug logging off and secure mode off, the arguments
            // are "-ddd -X 8192 -T 600 -A 10000 proxy 8081".
            var port = config?.Port ?? DEFAULT_PROXY_PORT;
            // Gives "host:port" when a proxy host is set, and otherwise the literal word proxy.
            var proxy = config?.ProxyHost?.Length > 0 ? $"{config.ProxyHost}:{config.ProxyPort}" : "proxy";
            var debugLevel = this.isSecureMode ? 0 : logger.IsEnabled(LogLevel.Debug) ? 10 : 3;
            // The level sets how many d letters follow the dash: 10 gives -dddddddddd, and 0 gives
            // no option at all.
            var debugOption = debugLevel > 0 ?"-" + string.Concat(Enumerable.Repeat("d", debugLevel)) : string.Empty;

            process = new Process
            {
                EnableRaisingEvents = true,
                StartInfo = new ProcessStartInfo
                {
                    WorkingDirectory = stoneProcessDir,
                    FileName = stoneExe,
                    Arguments = $"{debugOption} -X {BUFFER_SIZE} -T {TIMEOUT} -A {PENDING_QUEUE_SIZE} {proxy} {port}",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                }
            };

            process.StartInfo.EnvironmentVariables.Add("StoneProcessStartedByReplica", "1");

            // When stopOnFailedStart is true, Exited is attached before launch, so even an
            // immediate exit stops the application. Otherwise the handler is attached only after a
            // 2-second wait, and a process that died in that time shows up as a false return
            // value.
            if (stopOnFailedStart)
            {
                process.Exited += Stone_Exited;
                process.Start();
                var stoneProcessId = process.Id;
                logger.LogInformation($"Start completed");
            }
            else
            {
                process.Start();
                System.Threading.Thread.Sleep(2000);
                var stoneProcessId = process.Id;

                process.Exited += Stone_Exited;
            }

            // Stdout lines go to the debug log and stderr lines to the error log.
            if (!this.isSecureMode)
            {
                process.OutputDataReceived += Stone_LogDebug;
                process.ErrorDataReceived += Stone_LogError;

                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
            }

            return !process.HasExited;
        }

        private void FindAndKillAllStoneProcesses()
        {
            // Errors are logged for each process and the loop goes on; every process handle is
            // disposed in finally.
            var runningStonesProcesses = Process.GetProcessesByName("stone");
            foreach (var stoneProcess in runningStonesProcesses)
            {
                try
                {
                    logger.LogInformation("Killing other stone " + stoneProcess.StartInfo.FileName);
                    stoneProcess.Kill();
                    if (!stoneProcess.WaitForExit(5000))
                    {
                        logger.LogError("Failed WaitForExit other stone");
                    }
                }
                catch (Exception e)
                {
                    logger.LogError($"Failed to kill other stone: {e}");
                }
                finally
                {
                    stoneProcess.Dispose();
                }
            }
        }

        private void Stone_LogDebug(object sender, DataReceivedEventArgs args)
        {
            logger.LogDebug(args.Data);
        }

        private void Stone_LogError(object sender, DataReceivedEventArgs args)
        {
            logger.LogError(args.Data);
        }

        /// <summary>
        /// This is raised for any exit of a process that has the handler attached, and it always
        /// ends in TerminateReplica.
        /// </summary>
        private void Stone_Exited(object sender, EventArgs e)
        {
            var stoneProcess = sender as Process;
            if (stoneProcess != null)
            {
                logger.LogError($"Stone_Exited: Unexpected stop (exitCode={stoneProcess.ExitCode})");
                TerminateReplica(stoneProcess);
            }
            else
            {
                logger.LogError($"Stone_Exited: Unexpected sender type= {sender?.GetType()}");
            }
        }

        /// <summary>
        /// The argument is not used; the method resolves IApplicationLifetime and asks the host to
        /// stop.
        /// </summary>
        private void TerminateReplica(Process errorProcess)
        {
            logger.LogError("TerminateReplica");

            var applicationLifetime = IoC.Instance().GetRequiredService<IApplicationLifetime>();
            applicationLifetime.StopApplication();
        }
    }
}
