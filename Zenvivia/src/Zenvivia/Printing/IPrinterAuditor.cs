/*
 * Declares an audit run. PrinterManager.LiveAuditAll calls it once per printer with method
 * "standard" and returns the output it passed in.
 */
using System.Collections.Generic;

namespace Zenvivia.Printing
{
    public interface IPrinterAuditor
    {
        void ExecuteAudit(IPrinterManager pman, string oidbase, PrinterAuditData output, int timeout, string auditmethod, string[] auditoids, Dictionary<PrinterManager.RuntimeDataType, byte[]> runtimedata);
    }
}
