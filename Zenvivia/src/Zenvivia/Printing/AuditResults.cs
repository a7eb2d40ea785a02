namespace Zenvivia.Printing
{
    using System.Net;

    /// <summary>Collects the results of the audit workers and hands each on to the caller's callback.</summary>
    internal sealed class AuditResults
    {
        private readonly PrinterManager.AuditDataCallback callback;

        internal AuditResults(PrinterManager.AuditDataCallback callback)
        {
            this.callback = callback;
        }

        internal void Add(IPAddress ipAddress, PrinterAuditData[] data)
        {
            lock (this)
            {
                this.callback(ipAddress, data);
            }
        }
    }
}
