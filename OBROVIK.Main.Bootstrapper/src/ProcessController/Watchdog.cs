/*
 * Keeps the Replica running by checking it on a timer every ten seconds and starting it again
 * through the process controller when there is none yet or it has exited. One lock guards all
 * state: the current process, the suspended flag and the timer. The public methods and the timer
 * callback share that lock. Nothing is launched until StartReplica, which clears the flag and
 * creates the timer on its first call. Suspend and StopReplica stop restarts, and StopReplica also
 * kills the running process tree.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Log;

namespace OBROVIK.Main.ProcessController
{
    /// <summary>
    /// Starts the Replica through the process controller and starts it again whenever it has exited, unless suspended
    /// (e.g. while its files are replaced) or stopped.
    /// </summary>
    public class Watchdog : IWatchdog
    {
        private static readonly TimeSpan CheckInterval = TimeSpan.FromSeconds(10);

        private readonly ILogger<Watchdog> logger = Logger.Create<Watchdog>();
        private readonly IProcessController processController;
        private readonly object sync = new object();
        private Process replica;
        private bool suspended = true;
        private Timer timer;

        public Watchdog(IProcessController processController)
        {
            this.processController = processController;
        }

        public void StartReplica()
        {
            lock (sync)
            {
                suspended = false;
                // The timer is created once with a zero due time, so the first check runs at once;
                // later calls only clear the flag.
                timer ??= new Timer(_ => Check(), null, TimeSpan.Zero, CheckInterval);
            }
        }

        public void StopReplica()
        {
            lock (sync)
            {
                suspended = true;
                if (replica != null && !replica.HasExited)
                {
                    logger.LogInformation($"Stopping the Replica (pid {replica.Id})");
                    // Kills the whole tree and waits while holding the lock, so a concurrent Check
                    // cannot see the dying process and start another.
                    replica.Kill(true);
                    replica.WaitForExit();
                }
            }
        }

        public void Suspend()
        {
            lock (sync)
                suspended = true;
        }

        public void Resume()
        {
            lock (sync)
                suspended = false;
        }

        private void Check()
        {
            lock (sync)
            {
                // Skips when suspended or while the current process is alive; otherwise it
                // launches the Replica, for the first time or again.
                if (suspended || (replica != null && !replica.HasExited))
                    return;
                if (replica != null)
                    logger.LogWarning($"The Replica has exited with code {replica.ExitCode}: starting it again");
                try
                {
                    replica = processController.Execute("replica", null, null, null);
                    logger.LogInformation($"Replica started (pid {replica?.Id})");
                }
                catch (Exception e)
                {
                    // A failed start is only logged, and replica keeps its previous exited value,
                    // so the next tick tries again.
                    logger.LogError(e, "The Replica could not be started");
                }
            }
        }
    }
}
