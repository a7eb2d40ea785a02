/*
 * Runs one printer audit for one IP address on its own thread, so a caller waiting on the shared
 * ManualResetEvent is released either when the audit ends or when a timer expires. Start launches
 * Run, which takes a cached CacheItem unless refresh is set, starts the timeout timer and passes
 * both to PrinterManager.LiveAuditAll. A refreshed audit returning more than one entry writes its
 * CacheItem back into the shared cache under a lock on that dictionary. Afterwards the result, or
 * null, goes into the shared AuditResults and the event is set.
 */
namespace Zenvivia.Printing
{
    using System;
    using System.Net;
    using System.Threading;

    /// <summary>This thread provides a wrapper to make it simpler to accommodate target devices that may be unresponsive.
    /// </summary>
    internal sealed class AuditWorker : IDisposable
    {
        private readonly IPAddress ipAddress;
        private readonly AuditField[] fields;
        private readonly AuditResults results;
        private readonly ManualResetEvent resetEvent;
        private readonly PrinterManager printerManager;
        private readonly Thread thread;
        /// <summary>
        /// Dictionary keyed by address and handed in by the creator; Run writes to it only inside
        /// lock(this.cache).
        /// </summary>
        private SerializableDictionary<IPAddress, CacheItem> cache;
        /// <summary>
        /// When true, the cache is not read, and its entry for this address is replaced after an
        /// audit returning more than one entry.
        /// </summary>
        private bool refresh;
        private Timer timer;
        private Logger logger;
        private object syncRoot = new object();
        /// <summary>
        /// Milliseconds before the timer first calls OnTimeout.
        /// </summary>
        private int timeout;

        internal AuditWorker(IPAddress ipaddress, AuditField[] fields, AuditResults results, ManualResetEvent resetEvent, PrinterManager printerManager, ref SerializableDictionary<IPAddress, CacheItem> cache, bool refresh, int timeout, Logger logger)
        {
            this.ipAddress = ipaddress;
            this.fields = fields;
            this.results = results;
            this.resetEvent = resetEvent;
            this.printerManager = printerManager;
            this.cache = cache;
            this.refresh = refresh;
            this.timeout = timeout;
            this.logger = logger;
            this.thread = new Thread(new ThreadStart(this.Run));
        }

        internal bool IsAlive
        {
            get
            {
                return this.thread.IsAlive;
            }
        }

        internal void Start()
        {
            this.thread.Start();
        }

        internal void SuspendAndResume()
        {
            this.thread.Suspend();
            this.thread.Resume();
        }

        /// <summary>
        /// Timer callback: it releases the waiter without stopping the audit thread, and because
        /// the timer period is 100 ms it keeps setting the event until the timer is disposed.
        /// </summary>
        internal void OnTimeout(object sender)
        {
            this.resetEvent.Set();
        }

        /// <summary>
        /// Disposes the timer only if Run has not already done so in its finally block.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (this.timer != null)
            {
                this.timer.Dispose();
                this.timer = null;
            }
        }

        private void Run()
        {
            bool doImplicitEnd = true;
            PrinterAuditData[] array = null;
            try
            {
                CacheItem item = null;
                // With refresh set, no cache, or no entry for this address, item stays null, so
                // LiveAuditAll gets no cached data.
                if (!this.refresh && (this.cache != null))
                {
                    if (this.cache.ContainsKey(this.ipAddress))
                    {
                        item = this.cache[this.ipAddress];
                    }
                }
                // Fires OnTimeout after timeout ms and then every 100 ms; for example, timeout
                // 3000 signals at 3000, 3100, 3200 ms and so on until disposed.
                this.timer = new Timer(new TimerCallback(this.OnTimeout), null, this.timeout, 100);
                array = this.printerManager.LiveAuditAll(this.ipAddress, this.fields, ref item, this.refresh, this.timer);
                // A null, empty or single-entry result leaves the cached item as it was.
                if (this.refresh && ((array != null) && (array.Length > 1)))
                {
                    lock (this.cache)
                    {
                        this.cache[this.ipAddress] = item;
                    }
                }
            }
            catch (ThreadAbortException exception)
            {
                // An abort of this thread is logged as a timeout, and doImplicitEnd is cleared so
                // this path neither adds a result nor sets the event.
                WriteTrace.Write(this.logger, "Audit of " + this.ipAddress.ToString() + " timed out in " + this.timeout.ToString() + " ms");
                WriteTrace.Write(this.logger, Utilities.GetExceptionInfo(exception));
                doImplicitEnd = false;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (this.timer != null)
                {
                    this.timer.Dispose();
                    this.timer = null;
                }
            }
            // Any other exception was swallowed above, leaving array null; an empty result is
            // reported the same way, as null.
            if ((array != null) && (array.Length == 0))
            {
                array = null;
            }
            if (doImplicitEnd)
            {
                try
                {
                    this.results.Add(this.ipAddress, array);
                }
                catch (Exception)
                {
                }
                // Set even when adding to results throws, so a failure in Add does not keep the
                // waiter blocked.
                this.resetEvent.Set();
            }
        }
    }
}
