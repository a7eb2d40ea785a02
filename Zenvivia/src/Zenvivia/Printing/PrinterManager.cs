/*
 * Drives SNMP printer audits. The constructor splits the community list, reads an optional map
 * file of per-field table OIDs into an array indexed by PrintingUtil.GetFieldIndex, and sets
 * Timeout to 5000. AsyncData starts one AuditWorker per address, handing each four times Timeout,
 * then blocks on their events. LiveAuditAll gets a session from OpenSession, seeds the output with
 * address and community, and runs PrinterAudit with the shared OID array and runtime-data
 * dictionary. It returns a one-row array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using BriroVan.Engine;

namespace Zenvivia.Printing
{
    /// <summary>
    /// Audits printers over SNMP: one AuditWorker thread an address, each opening an SnmpSession with
    /// the first community that answers and running the Printer-MIB audit (PrinterAudit) for the
    /// requested fields.
    /// </summary>
    public class PrinterManager : IDisposable
    {
        public delegate void AuditDataCallback(IPAddress ipAddress, PrinterAuditData[] data);

        public enum RuntimeDataType
        {
            Any,
            ConsumablesColorantAmount,
            CopierPrintsLocalUsageCounter,
            PageCounters,
            PowerOnMinuteCounter,
            PrinterConfiguration,
            PrinterKeyLifeCountInPages,
            TimedPrintsLocalUsageCounter,
            TotalPagesPrinted
        }

        /// <summary>
        /// sysObjectID.0 from MIB-II; OpenSession accepts a community as soon as a get of it
        /// returns non-null.
        /// </summary>
        private const string SysObjectIdOid = ".1.3.6.1.2.1.1.2.0";

        public static bool SecurityComplianceMode;

        private readonly string[] communities;
        /// <summary>
        /// One slot per AuditField, null unless the map file gives OIDs for that field.
        /// </summary>
        private readonly string[] auditOids;
        private readonly Logger logger;
        /// <summary>
        /// Starts empty and is passed to each PrinterAudit run of this instance, so those runs
        /// share whatever is stored in it.
        /// </summary>
        private readonly Dictionary<RuntimeDataType, byte[]> runtimeData = new Dictionary<RuntimeDataType, byte[]>();

        /// <param name="oidMapFile">lines "AuditField=table oid;table oid" naming the tables walked for a field (optional)</param>
        /// <param name="communities">comma-separated SNMP communities tried in turn (null: "public")</param>
        public PrinterManager(string oidMapFile, string communities, string runtimeDataPath, Logger logger)
        {
            // Null becomes "public"; "a,b" gives two communities tried in that order, and entries
            // are used untrimmed.
            this.communities = (communities ?? "public").Split(',');
            this.logger = logger;
            this.auditOids = new string[PrinterAuditData.Values.Length];
            // Backslashes become the platform separator, so a Windows-style path also resolves on
            // other systems.
            string path = oidMapFile == null ? null : oidMapFile.Replace('\\', Path.DirectorySeparatorChar);
            if (path != null && File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    // Splits at the first '=' only, so the OID part may hold more '='. Lines
                    // without '=' or with an unknown field name are skipped, and a repeated field
                    // keeps its last line.
                    string[] parts = line.Split(new char[] { '=' }, 2);
                    AuditField field;
                    if (parts.Length == 2 && Enum.TryParse(parts[0].Trim(), out field))
                        this.auditOids[PrintingUtil.GetFieldIndex(field)] = parts[1].Trim();
                }
            }
            // AsyncData gives each worker four times this value, 20,000 at the default.
            this.Timeout = 5000;
            this.SnmpVersion3Credentials = new Hashtable();
        }

        public int Timeout { get; set; }

        public Hashtable SnmpVersion3Credentials { get; private set; }

        public bool EnableHpPj { get; set; }

        public int PrinterThreshold { get; set; }

        public int SiriusTimeout { get; set; }

        public string SoftwareProductName { get; set; }

        public string SoftwareProductVersion { get; set; }

        public SnmpV3Credentials DefaultSnmpV3Credentials { get; private set; }

        public void SetDefaultSnmpV3Credentials(SnmpV3Credentials credentials)
        {
            this.DefaultSnmpV3Credentials = credentials;
        }

        /// <summary>Audits every address on its own worker thread and hands each result to the callback; returns when all have ended or timed out.</summary>
        public void AsyncData(IPAddress[] addresses, ref SerializableDictionary<IPAddress, CacheItem> cache, bool refresh, AuditField[] fields, AuditDataCallback callback)
        {
            AuditResults results = new AuditResults(callback);
            List<ManualResetEvent> events = new List<ManualResetEvent>();
            foreach (IPAddress address in addresses)
            {
                ManualResetEvent resetEvent = new ManualResetEvent(false);
                events.Add(resetEvent);
                new AuditWorker(address, fields, results, resetEvent, this, ref cache, refresh, this.Timeout * 4, this.logger).Start();
            }
            // Waits in address order with no timeout of its own, so the call returns only once
            // every worker has set its event; with no addresses it returns at once.
            foreach (ManualResetEvent resetEvent in events)
            {
                resetEvent.WaitOne();
            }
        }

        public PrinterAuditData[] LiveAuditAll(IPAddress address, AuditField[] fields, ref CacheItem item, bool refresh, Timer timer)
        {
            // Null when no community answers; the caller then gets null, not an empty array.
            SnmpSession session = this.OpenSession(address, ref item);
            if (session == null)
                return null;

            // Keys for the requested fields are created first; address and community are then set
            // and added as keys even if they were not requested.
            PrinterAuditData output = new PrinterAuditData(fields);
            output[AuditField.PrinterIPAddress] = address.ToString();
            output[AuditField.SnmpCommunity] = item.Community;
            ((IPrinterAuditor)new PrinterAudit(this.logger)).ExecuteAudit(session, string.Empty, output, this.Timeout, "standard", this.auditOids, this.runtimeData);
            // Always one row here; the array form matches what AuditDataCallback takes.
            return new PrinterAuditData[] { output };
        }

        /// <summary>The cached community when it still answers, else the first configured one that does.</summary>
        private SnmpSession OpenSession(IPAddress address, ref CacheItem item)
        {
            // Example: with communities "public,private" and a cached "corp", the order is corp,
            // public, private; a cached "public" is tried twice.
            IEnumerable<string> tried = this.communities;
            if (item != null && item.Community != null)
                tried = new string[] { item.Community }.Concat(tried);
            foreach (string community in tried)
            {
                // A new session for each attempt, built with the current Timeout.
                SnmpSession session = new SnmpSession(address, community, this.Timeout);
                if (session.Get(SysObjectIdOid) != null)
                {
                    // Creates the cache item when none was passed and records the community that
                    // answered; the ref parameter hands it back to the caller.
                    item = item ?? new CacheItem();
                    item.Community = community;
                    return session;
                }
            }
            WriteTrace.Write(this.logger, "No SNMP answer from " + address);
            return null;
        }

        void IDisposable.Dispose()
        {
        }
    }
}
