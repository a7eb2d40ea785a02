/*
 * Declares a printer query over an SnmpSession by network address, with audit level, user colour
 * labels, audit output and a runtime-data dictionary.
 */
using System.Collections.Generic;

namespace Zenvivia.Printing
{
    public interface IPrinterSnmpDeviceManager
    {
        void QueryPrinter(SnmpSession snmp, string networkAddress, PrinterAuditData auditData, int intPingDelay, string auditLevel, string[] userColorLabels, Dictionary<PrinterManager.RuntimeDataType, byte[]> queryResults);
    }
}
