/*
 * Declares the contract for derived-counter rules: a single Apply call receiving audit data plus
 * host, port, community, arguments and runtime data.
 */
namespace Zenvivia.Printing.Tasks.FullAudit.FillDerivedCounters
{
    using A;
    using Zenvivia.Printing;
    using System.Collections.Generic;

    public interface IRule
    {
        void Apply(U owner, string host, PrinterAuditData auditData, int port, string community, string[] arguments, Dictionary<PrinterManager.RuntimeDataType, byte[]> runtimeData);
    }
}
