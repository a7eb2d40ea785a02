namespace A
{
    using System.Net;
    using Zenvivia.Printing;

    /// <summary>Collects the results of the audit workers and hands each on to the caller's callback.</summary>
    internal sealed class S
    {
        private readonly PrinterManager.AuditDataCallback callback;

        internal S(PrinterManager.AuditDataCallback callback)
        {
            this.callback = callback;
        }

        internal void A(IPAddress ipAddress, PrinterAuditData[] data)
        {
            lock (this)
            {
                this.callback(ipAddress, data);
            }
        }
    }
}
