/*
 * Declares a manufacturer-specific audit of one PrinterTarget, with group, output, timeout,
 * communities and runtime data.
 */
using System.Collections.Generic;

namespace Zenvivia.Printing
{
    public interface PrinterSpecific
    {
        void Audit(PrinterTarget target, string group, PrinterAuditData data, int timeout, string manufacturer, string[] communities, Dictionary<PrinterManager.RuntimeDataType, byte[]> runtimeData);
    }
}
