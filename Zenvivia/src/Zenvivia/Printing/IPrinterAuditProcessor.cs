/*
 * Declares a processing step for one printer's audit data, given its SNMP configuration, address,
 * sequence id, printer-reported serial number and runtime data.
 */
using System.Collections.Generic;

namespace Zenvivia.Printing
{
    public interface IPrinterAuditProcessor
    {
        void Process(PrinterConfigurationData configuration, string ipAddress, PrinterAuditData auditData, int sequenceId, string serialNumberAsReportedByPrinter, string[] printerSpecificDataNames, Dictionary<PrinterManager.RuntimeDataType, byte[]> runtimeData);
    }
}
