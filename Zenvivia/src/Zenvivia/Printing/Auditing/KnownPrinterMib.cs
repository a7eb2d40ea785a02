/*
 * Fills audit fields that are still unset by querying the printer over UDP on a port taken from
 * embedded tables. Audit queues each field of the static audit table that data holds as null or
 * Int32 zero. It builds an id from the community and the SNMP version, and gets a port from
 * LookupPort. For each queued field, GetAuditValue sends that field's request and takes the Mib
 * group from the reply. Any exception during the exchange silently ends the querying, and the
 * socket is always closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Zenvivia.Printing;

namespace Zenvivia.Printing.Auditing
{
    sealed class KnownPrinterMib : PrinterSpecific
    {
        private Logger _logger;

        internal KnownPrinterMib(Logger logger)
        {
            _logger = logger;
        }

        static readonly Hashtable[] _oidTables = (Hashtable[])PrintingUtil.GetResourceObject(PrintingUtil.EmbeddedDataResourcePrefix + @"Auditing.Dragonfly.printerOidTable.bin");
        static readonly Hashtable _auditTable = (Hashtable)PrintingUtil.GetResourceObject(PrintingUtil.EmbeddedDataResourcePrefix + @"Auditing.Dragonfly.auditTable.bin");
        
        static object LookupPort(string id)
        {
            string[] parts = PrintingUtil.cleanChars(id).Split(new char[] { '.' });
            // Tries the longest key first. i starts at the smaller of the part count and the table
            // count and stops at 2, so table index 0 is never consulted. The first table holding
            // an entry ends the search: a three-field entry marked child yields null, otherwise
            // the second field is the port.
            for (int i = Math.Min(parts.Length, _oidTables.Length); i > 1; i--)
            {
                Hashtable table = _oidTables[i - 1];
                if (table != null)
                {
                    object entry = table[PrintingUtil.join(@" ", parts, 1, i)];
                    if (entry != null)
                    {
                        string[] fields = ((string)entry).Split(new char[] { ',' });
                        if (fields.Length == 3)
                        {
                            if (fields[2] == @"child")
                            {
                                return null;
                            }
                        }
                        return fields[1];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// entry[0] is the request text and entry[1] a Regex with a Mib group. Replies are cached
        /// per request, so fields sharing a request send it once. A receive timeout throws, which
        /// ends Audit's loop through its catch.
        /// </summary>
        static string GetAuditValue(Socket socket, object[] entry, StringDictionary cache, byte[] buffer)
        {
            string oid = (string)entry[0];
            string response = cache[oid];

            if (response == null)
            {
                socket.Send(Encoding.ASCII.GetBytes(oid));
                int byteCount = socket.Receive(buffer);
                response = Encoding.ASCII.GetString(buffer, 0, byteCount);

                cache.Add(oid, response);
            }

            Regex regex = (Regex)entry[1];
            Match match = regex.Match(response);
            if (match.Success)
            {
                return match.Groups[@"Mib"].Value;
            }
            return null;
        }

        void PrinterSpecific.Audit(
            PrinterTarget target,
            string group,
            PrinterAuditData data,
            int timeout,
            string manufacturer,
            string[] communities,
            Dictionary<PrinterManager.RuntimeDataType, byte[]> runtimeData)
        {
            Queue queue = new Queue(_auditTable.Count);

            foreach (AuditField audit in _auditTable.Keys)
            {
                if (data.Contains(audit))
                {
                    // This is for speed improvement only 
                    if (data[audit] != null)
                    {
                        // Only null or a boxed Int32 zero counts as unset. For example, a string,
                        // an Int32 of 5, or a long 0 all skip the field.
                        int unset = 0;
                        if (!unset.Equals(data[audit]))
                        {
                            continue;
                        }
                    }

                    queue.Enqueue(audit);
                }
            }

            // With nothing to fill, return before any lookup or socket.
            if (queue.Count == 0) return;

            string snmpVersion = data[AuditField.SnmpVersion] as string;

            if (!data.Contains(AuditField.SnmpVersion) || snmpVersion == null) return;

            string community = data[AuditField.SnmpCommunity] as string;
            // Joined with no separator: community public and version 1 give public1.
            string id = community != null ? String.Concat(community, snmpVersion) : snmpVersion;

            object port = LookupPort(id);

            if (port == null)
            {
                return;
            }

            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            try
            {
                // timeout is in seconds here, and ReceiveTimeout takes milliseconds.
                socket.ReceiveTimeout = timeout * 1000;
                socket.Connect(new IPEndPoint(target.Address, Convert.ToInt32(port)));

                StringDictionary cache = new StringDictionary();
                byte[] buffer = new byte[1024 * 10];

                foreach (AuditField auditKey in queue)
                {
                    string value = GetAuditValue(socket,
                        (object[])_auditTable[auditKey], cache, buffer);

                    if (value != null)
                    {
                        // A reply the regex does not match leaves the field's previous value.
                        data[auditKey] = value;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Also runs after the empty catch, and fields filled before the failure keep their
                // values.
                socket.Close();
            }
        }
    }
}
