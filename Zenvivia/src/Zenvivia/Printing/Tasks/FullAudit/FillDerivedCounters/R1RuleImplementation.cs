/*
 * Implements IRule with a fixed chain of condition checks over the audit data. Apply hands
 * auditData to FillCounters, which tests the conditions in order and makes at most one YB.A call,
 * because the first branch returns and the rest form an if/else-if pair.
 */
namespace Zenvivia.Printing.Tasks.FullAudit.FillDerivedCounters
{
    using A;
    using Zenvivia.Printing;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal sealed class R1RuleImplementation : IRule
    {
        private Logger logger;

        static R1RuleImplementation()
        {
        }

        internal R1RuleImplementation(Logger logger)
        {
            this.logger = logger;
        }

        private static void FillCounters(PrinterAuditData auditData)
        {
            // If this outer gate fails, or the inner test below fails, control falls through to
            // the second block instead of returning.
            if ((ZB.A(auditData, (AuditField)MB.A(5100)) != null) && ((int)ZB.A(auditData, (AuditField)MB.A(5104))) > MB.A(5108))
            {
                if (((ZB.A(auditData, (AuditField)MB.A(5112)) != null) && ((int)ZB.A(auditData, (AuditField)MB.A(5116))) > MB.A(5120)) && ((ZB.A(auditData, (AuditField)MB.A(5124)) == null) || ((ZB.A(auditData, (AuditField)MB.A(5128)) != null) && (((int)ZB.A(auditData, (AuditField)MB.A(5132))) == 0))))
                {
                    // Passes the sum of the two int casts; for example, 30 and 12 give 42.
                    YB.A(auditData, (AuditField)MB.A(5136), ((int)ZB.A(auditData, (AuditField)MB.A(5140))) + ((int)ZB.A(auditData, (AuditField)MB.A(5144))));
                    // Returning here skips the later branches, so each call writes at most once.
                    return;
                }
            }
            // Short-circuit && means each int cast runs only after the tests before it in this
            // expression have passed.
            if ((((ZB.A(auditData, (AuditField)MB.A(5148)) == null) || ((ZB.A(auditData, (AuditField)MB.A(5152)) != null) && (((int)ZB.A(auditData, (AuditField)MB.A(5156))) == 0))) && (ZB.A(auditData, (AuditField)MB.A(5160)) != null)) && ((((int)ZB.A(auditData, (AuditField)MB.A(5164))) > MB.A(5168)) && ((ZB.A(auditData, (AuditField)MB.A(5172)) == null) || ((ZB.A(auditData, (AuditField)MB.A(5176)) != null) && (((int)ZB.A(auditData, (AuditField)MB.A(5180))) == 0)))))
            {
                YB.A(auditData, (AuditField)MB.A(5184), (int)ZB.A(auditData, (AuditField)MB.A(5188)));
            }
            else if ((ZB.A(auditData, (AuditField)MB.A(5192)) == null) && (ZB.A(auditData, (AuditField)MB.A(5196)) == null) && (ZB.A(auditData, (AuditField)MB.A(5200)) != null) && (((int)ZB.A(auditData, (AuditField)MB.A(5204))) > MB.A(5208)))
            {
                YB.A(auditData, (AuditField)MB.A(5212), (int)ZB.A(auditData, (AuditField)MB.A(5216)));
            }
        }

        /// <summary>
        /// This is an explicit interface implementation, so callers reach it only through an IRule
        /// reference.
        /// </summary>
        void IRule.Apply(U owner, string host, PrinterAuditData auditData, int port, string community, string[] arguments, Dictionary<PrinterManager.RuntimeDataType, byte[]> runtimeData)
        {
            FillCounters(auditData);
        }
    }
}
