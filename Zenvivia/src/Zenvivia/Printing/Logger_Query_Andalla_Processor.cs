/*
 * Reworks the model, description and capability entries of the audit data gathered for one printer
 * query, changing auditData in place. The model passes through several string calls. When one of
 * four field checks passes, it is matched against an ordered list of 25 regex patterns, and only
 * the first match is kept. A description field then loses the first matching entry of an
 * eight-string list, and a third field is rewritten through a fixed regex. Each of the three
 * stages runs only when its guarding audit entry is non-null, and the stages run in order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Zenvivia.Printing
{
    /// <summary>
    /// Implements Logger_AuditRead explicitly, so auditReadPrinter can be reached only through a
    /// reference of that interface type.
    /// </summary>
    internal sealed class Logger_Query_Andalla_Processor : Logger_AuditRead
    {
        private Logger logger;

        internal Logger_Query_Andalla_Processor(Logger logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// The three blocks are independent, so a null entry skips only its own block and the later
        /// blocks still run.
        /// </summary>
        void Logger_AuditRead.auditReadPrinter(SnmpQueryContext queryContext, string address, PrinterAuditData auditData, int port, string community, string[] oids, Dictionary<PrinterManager.RuntimeDataType, byte[]> runtimeData)
        {
            string model = default;
            List<string> patterns = default;
            string pattern = default;
            Regex regex = default;
            Match match = default;
            string description = default;
            string[] prefixes = default;
            string prefix = default;
            Regex capabilitiesRegex = default;

            if (auditData[(AuditField)MB.A(13208)] != null)
            {
                model = EC.A(auditData[(AuditField)MB.A(13212)]);

                model = WCB.A(model, new char[MB.A(13216)]);

                model = model.Replace(LB.A(1797), LB.A(1234));
                if (auditData[(AuditField)MB.A(13220)] != null)
                {
                    if (!JD.A(JQ.A(EC.A(auditData[(AuditField)MB.A(13224)])), LB.A(16722)))
                    {
                        // Runs only when the negated test on the other field holds, and takes one
                        // element of the returned collection by index; that index must exist or
                        // indexing throws.
                        model = ZR.A(model, LB.A(16737))[MB.A(13228)];
                    }
                }
                YB.A(auditData, (AuditField)MB.A(13232), model);
                // Four alternatives are joined by ||, each pairing a null check with a string test
                // through &&. A string test is reached only for a non-null entry, and the first
                // true alternative skips the rest. Two alternatives share one fixed string and the
                // other two share another.
                if ((auditData[(AuditField)MB.A(13236)] != null && JD.A(JQ.A(EC.A(auditData[(AuditField)MB.A(13240)])), LB.A(16776))) || (auditData[(AuditField)MB.A(13244)] != null && JD.A(JQ.A(EC.A(auditData[(AuditField)MB.A(13248)])), LB.A(16776))) || (auditData[(AuditField)MB.A(13252)] != null && JD.A(JQ.A(EC.A(auditData[(AuditField)MB.A(13256)])), LB.A(16787))) || (auditData[(AuditField)MB.A(13260)] != null && JD.A(JQ.A(EC.A(auditData[(AuditField)MB.A(13264)])), LB.A(16787))))
                {
                    // The list is rebuilt on every call, and its order matters: the loop below
                    // stops at the first pattern whose match succeeds, so an earlier entry takes
                    // precedence over any later one that would also match.
                    patterns = LF.A();
                    JF.A(patterns, LB.A(16796));
                    JF.A(patterns, LB.A(16837));
                    JF.A(patterns, LB.A(16876));
                    JF.A(patterns, LB.A(16945));
                    JF.A(patterns, LB.A(17006));
                    JF.A(patterns, LB.A(17043));
                    JF.A(patterns, LB.A(17082));
                    JF.A(patterns, LB.A(17123));
                    JF.A(patterns, LB.A(17164));
                    JF.A(patterns, LB.A(17205));
                    JF.A(patterns, LB.A(17254));
                    JF.A(patterns, LB.A(17295));
                    JF.A(patterns, LB.A(17338));
                    JF.A(patterns, LB.A(17381));
                    JF.A(patterns, LB.A(17422));
                    JF.A(patterns, LB.A(17461));
                    JF.A(patterns, LB.A(17514));
                    JF.A(patterns, LB.A(17571));
                    JF.A(patterns, LB.A(17624));
                    JF.A(patterns, LB.A(17679));
                    JF.A(patterns, LB.A(17736));
                    JF.A(patterns, LB.A(17791));
                    JF.A(patterns, LB.A(17840));
                    JF.A(patterns, LB.A(17889));
                    JF.A(patterns, LB.A(17930));
                    // The explicit enumerator with Dispose in a finally block behaves like a
                    // foreach, so leaving through break still disposes it.
                    List<string>.Enumerator enumerator = NCB.A(patterns);
                    try
                    {
                        while (LCB.A(ref enumerator))
                        {
                            pattern = MCB.A(ref enumerator);
                            regex = IO.A(pattern);
                            match = BH.A(regex, model);
                            if (AH.A(match))
                            {
                                // Only the first successful match replaces model; if no pattern
                                // matches, model keeps the value it had before the loop.
                                model = SG.A(TG.A(UG.A(match), LB.A(17971)));
                                YB.A(auditData, (AuditField)MB.A(13268), model);
                                break;
                            }
                        }
                    }
                    finally
                    {
                        enumerator.Dispose();
                    }
                }
                // Runs whether or not a pattern matched, so it sees either the matched result or
                // the earlier model value.
                if (JD.A(JQ.A(model), LB.A(7052)))
                {
                    model = KH.A(JQ.A(model), LB.A(7052), LB.A(7081));
                    YB.A(auditData, (AuditField)MB.A(13272), model);
                }
            }
            if (auditData[(AuditField)MB.A(13276)] != null)
            {
                if (JD.A(JQ.A(EC.A(auditData[(AuditField)MB.A(13280)])), LB.A(17982)))
                {
                    description = HC.A(EC.A(auditData[(AuditField)MB.A(13284)]));
                    prefixes = new string[MB.A(13288)];
                    prefixes[MB.A(13292)] = LB.A(17993);
                    prefixes[MB.A(13296)] = LB.A(18002);
                    prefixes[MB.A(13300)] = LB.A(18013);
                    prefixes[MB.A(13304)] = LB.A(18026);
                    prefixes[MB.A(13308)] = LB.A(18037);
                    prefixes[MB.A(13312)] = LB.A(18050);
                    prefixes[MB.A(13316)] = LB.A(18059);
                    prefixes[MB.A(13320)] = LB.A(18070);
                    // The first prefix that passes the test ends the loop, so at most one prefix
                    // is removed; if none passes, description is never written back.
                    for (int j = MB.A(13324); j < prefixes.Length; j += MB.A(13332))
                    {
                        prefix = prefixes[j];
                        if (JD.A(description, prefix))
                        {
                            description = KH.A(description, prefix, "");
                            YB.A(auditData, (AuditField)MB.A(13328), description);
                            break;
                        }
                    }
                }
            }
            if (auditData[(AuditField)MB.A(13336)] != null)
            {
                if (LBB.A(EC.A(auditData[(AuditField)MB.A(13340)]), LB.A(18077)))
                {
                    // The regex is built afresh from the fixed pattern on every call that reaches
                    // this line.
                    capabilitiesRegex = IO.A(LB.A(18096));
                    YB.A(auditData, (AuditField)MB.A(13344), VCB.A(capabilitiesRegex, EC.A(auditData[(AuditField)MB.A(13348)]), ""));
                }
            }
        }
    }
}
