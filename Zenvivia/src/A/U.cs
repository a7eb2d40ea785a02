/*
 * Performs SNMP get and get-next requests against one target endpoint over a single Socket, with
 * every request built, sent and matched by its request id. Get and GetNext build a PDU with a
 * fresh requestId. SendPdu hands it to the protocol object for the current mode, which is agent
 * SNMPv3, user SNMPv3 or community SNMPv1. ReceiveResponse reads the reply, decodes it with an
 * object chosen the same way, and rejects replies whose id differs from requestId. Init probes the
 * device with each community string and then each SNMPv3 credential set from SnmpV3Data, keeps the
 * first that answers, and records it in a CacheItem. Successful Get results can be memoized per
 * OID in getCache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Zenvivia.Printing;
using NetToolWorks.Snmp;
using NetToolWorks.Snmp.Management;

namespace A
{
    /// <summary>
    /// Holds one target endpoint and one socket, so each instance talks to a single device. The
    /// protocol objects, requestId and the cached discovery header are per-instance state that
    /// every send and receive reads, which makes the instance unsuitable for overlapping requests.
    /// </summary>
    public sealed class U : IDisposable
    {
        private static int sharedCount;
        private static string sharedText;
        private static readonly byte[] emptyBytes;
        /// <summary>
        /// Supplies the credentials for agent-mode messages and the starting value of snmpV3User.
        /// </summary>
        private static readonly SnmpUser defaultUser;
        private bool isAgent = false;
        /// <summary>
        /// Maps a credential-set key to a string array whose positions are read by GetSnmpV3User,
        /// GetSnmpV3ContextInformation, FillCacheItem and LogSnmpV3Data. The trailing positions are
        /// optional and are guarded by Length checks before use.
        /// </summary>
        private SerializableDictionary<string, string[]> snmpV3Data = null;
        private readonly IPEndPoint targetEndPoint;
        private Socket socket;
        private readonly byte[] receiveBuffer;
        /// <summary>
        /// Advanced by CreateGetPdu and CreateGetNextPdu before each request. ReceiveResponse
        /// accepts only a reply carrying the current value, so a late reply to an earlier request
        /// does not match.
        /// </summary>
        private int requestId;
        private bool useSnmpv3 = false;
        /// <summary>
        /// Init overrides this value with MB.A(9592) while probing and sets it again from
        /// MB.A(9648) before returning, so a value set before Init does not survive it.
        /// </summary>
        private bool enableGetCache = MB.A(9960) != 0;
        private string community = "";
        private int getNextDelay = 0;
        private SnmpUser snmpV3User = defaultUser;
        private SnmpContextInformation contextInfo = null;
        /// <summary>
        /// When true, SNMPv3 passwords are passed to the library as text. When false, they are
        /// first turned into byte arrays with PrintingUtil.ParseHexKey. Init chooses the value from
        /// HasValidSnmpV3Keys.
        /// </summary>
        private bool isReadableSnmpV3Pwd;
        public SnmpVersion3 snmpV3ProtocolBase;
        private SnmpVersion3Discovery discovery;
        /// <summary>
        /// A discovered header is kept for reuse by GetSnmpV3ProtocolBase, together with the time
        /// it was obtained. TrySnmpV3User nulls it so that each credential set starts with a fresh
        /// discovery.
        /// </summary>
        private SnmpVersion3MessageHeader discoveredHeader;
        private DateTime lastDiscoveryTime;
        public SnmpVersion3 snmpV3ProtocolBaseForAgent;
        public SnmpVersion1 snmpV1ProtocolBase;
        /// <summary>
        /// Keys are plain OID strings with no address or port in them, which is why the Port setter
        /// passes this table to TO.A before the endpoint changes.
        /// </summary>
        private readonly Hashtable getCache = new Hashtable();
        private Encoding encoding = NV.A();
        private Logger logger;

        /// <summary>
        /// The private constructor runs first, so logger is still null while the socket is being
        /// set up.
        /// </summary>
        public U(IPAddress ipAddress, Logger log) : this(ipAddress, MB.A(9952))
        {
            logger = log;
        }
        /// <summary>
        /// The address family selects the local endpoint: IPv6Any when EX.A(address) equals
        /// MB.A(9964), otherwise IPv4 Any. The catch rethrows unchanged, so any socket failure
        /// aborts construction. receiveBuffer is allocated once and reused by every receive.
        /// </summary>
        private U(IPAddress address, int port)
        {
            this.receiveBuffer = new byte[MB.A(9956)];
            try
            {
                this.targetEndPoint = new IPEndPoint(address, port);
                if ((int)EX.A(address) == MB.A(9964))
                {
                    this.socket = new Socket((AddressFamily)MB.A(9968), (SocketType)MB.A(9972), (ProtocolType)MB.A(9976));
                    DX.A(this.socket, new IPEndPoint(IPAddress.IPv6Any, MB.A(9980)));
                }
                else
                {
                    this.socket = new Socket((AddressFamily)MB.A(9984), (SocketType)MB.A(9988), (ProtocolType)MB.A(9992));
                    DX.A(this.socket, new IPEndPoint(IPAddress.Any, MB.A(9996)));
                }
                CX.A(this.socket, (SocketOptionLevel)MB.A(10000), (SocketOptionName)MB.A(10004), MB.A(10008));
                KD.B(this, MB.A(10012));
            }
            catch (Exception)
            {
                throw;
            }
        }
        public IPAddress IPAddress
        {
            get
            {
                return GX.A(this.targetEndPoint);
            }
        }
        /// <summary>
        /// The setter changes the port on the shared targetEndPoint object itself. The next send
        /// and receive therefore use the new port without any new endpoint being built.
        /// </summary>
        public int Port
        {
            get
            {
                return HX.A(this.targetEndPoint);
            }
            set
            {
                // Runs before the port changes, because cached wrappers keyed only by OID would
                // otherwise be returned for the new port.
                TO.A(this.getCache);
                IX.A(this.targetEndPoint, value);
            }
        }
        public int SendTimeout
        {
            get
            {
                return JX.A(this.socket);
            }
            set
            {
                KX.A(this.socket, value);
            }
        }
        public int Timeout
        {
            get
            {
                return LX.A(this.socket);
            }
            set
            {
                GQ.A(this.socket, value);
            }
        }
        public bool UseSnmpv3
        {
            get
            {
                return this.useSnmpv3;
            }
            set
            {
                this.useSnmpv3 = value;
            }
        }
        public bool IsAgent
        {
            get
            {
                return this.isAgent;
            }
            set
            {
                this.isAgent = value;
            }
        }
        public bool EnableGetCache
        {
            get
            {
                return this.enableGetCache;
            }
            set
            {
                this.enableGetCache = value;
            }
        }
        public string Snmpv1Community
        {
            get
            {
                return this.community;
            }
            set
            {
                this.community = value;
            }
        }
        public SerializableDictionary<string, string[]> SnmpV3Data
        {
            get
            {
                return this.snmpV3Data;
            }
            set
            {
                this.snmpV3Data = value;
            }
        }
        public int GetNextDelay
        {
            get
            {
                return this.getNextDelay;
            }
            set
            {
                this.getNextDelay = value;
            }
        }
        public SnmpUser Snmpv3User
        {
            get
            {
                return this.snmpV3User;
            }
            set
            {
                this.snmpV3User = value;
            }
        }
        public SnmpContextInformation SnmpV3CtxInfo
        {
            get
            {
                return this.contextInfo;
            }
            set
            {
                this.contextInfo = value;
            }
        }
        public bool IsReadableSnmpV3Pwd
        {
            get
            {
                return this.isReadableSnmpV3Pwd;
            }
            set
            {
                this.isReadableSnmpV3Pwd = value;
            }
        }

        public Encoding Encoding { get => encoding; set => encoding = value; }

        /// <summary>
        /// Any status other than NoError becomes the exception built by MX.A(LB.A(11299)). Callers
        /// of this overload never receive a status value.
        /// </summary>
        public SnmpVariableWrapper Get(string oid)
        {
            SnmpErrorStatus snmpErrorStatus;
            var snmpVariableWrapper = RU.B(this, oid, out snmpErrorStatus);
            if (snmpErrorStatus != SnmpErrorStatus.NoError)
            {
                throw MX.A(LB.A(11299));
            }
            return snmpVariableWrapper;
        }
        /// <summary>
        /// On a cache hit no packet is sent, NoError is reported and the stored wrapper instance is
        /// returned. On a miss one PDU is sent and one reply is read. The result is cached only
        /// when it passed the variable-type test, so failed lookups go to the network again on
        /// every call.
        /// </summary>
        public SnmpVariableWrapper Get(string oid, out SnmpErrorStatus error)
        {
            // The original OID string is the cache key, so OIDs written differently for the same
            // object get separate entries.
            var text = oid;
            if (this.enableGetCache)
            {
                if (OX.A(this.getCache, text))
                {
                    error = SnmpErrorStatus.NoError;
                    return (SnmpVariableWrapper)GH.A(this.getCache, text);

                }
            }
            SnmpVariableWrapper snmpVariableWrapper = null;
            SnmpVariable snmpVariable;
            var getPdu = this.CreateGetPdu(oid);
            this.SendPdu(getPdu);
            this.ReceiveResponse(out snmpVariable, out error, MB.A(9296) != 0);
            // Three variable type codes are treated as failures even when the reply itself
            // arrived. GetErrorStatus turns the type into the returned status.
            if (snmpVariable == null || MB.A(9300) == (int)RT.A(snmpVariable) || MB.A(9304) == (int)RT.A(snmpVariable) || MB.A(9308) == (int)RT.A(snmpVariable))
            {
                error = GetErrorStatus(snmpVariable);
                return null;
            }
            error = SnmpErrorStatus.NoError;
            snmpVariableWrapper = NX.A(snmpVariable, NT.B(this));
            if (this.enableGetCache)
            {
                ZO.A(this.getCache, text, snmpVariableWrapper);
            }
            return snmpVariableWrapper;
        }
        /// <summary>
        /// Requests and replies stay paired because requestId changes before each PDU is built. For
        /// example, if requestId is 7 and the step is s, the request carries 7+s, and
        /// ReceiveResponse accepts only a reply carrying 7+s.
        /// </summary>
        private GetPdu CreateGetPdu(string oid)
        {
            var getPdu = TX.A();
            SX.A(getPdu, this.requestId = this.requestId + MB.A(9316));
            var snmpVariable = PX.A(RX.A(getPdu), QX.A(oid));
            return getPdu;
        }
        /// <summary>
        /// Writes the target address, the OID and the simple value through the logger.
        /// </summary>
        private void LogVariable(SnmpVariableWrapper variable)
        {
            XB.A(this.logger, string.Concat(new object[] { LB.A(11358), this.IPAddress, LB.A(11383), variable.Oid, LB.A(11394), variable.SimpleValue }));
        }

        /// <summary>
        /// Same error-to-exception rule as Get(string), but the lookup goes through HR.B.
        /// </summary>
        public SnmpVariableWrapper GetEx(string oid)
        {
            SnmpErrorStatus snmpErrorStatus;
            SnmpVariableWrapper snmpVariableWrapper = HR.B(this, oid, out snmpErrorStatus);
            if (snmpErrorStatus != SnmpErrorStatus.NoError)
            {
                throw MX.A(LB.A(11299));
            }
            return snmpVariableWrapper;
        }
        /// <summary>
        /// The value read by ND.B is saved first and handed back to KD.B on every exit, whether the
        /// call returns or throws. The requested timeout is applied only when it exceeds
        /// MB.A(9348); otherwise the fixed MB.A(9352) is used. The status check runs after the
        /// restore, so even the thrown error leaves the saved setting in place.
        /// </summary>
        public SnmpVariableWrapper GetEx(string oid, int timeout)
        {
            int num = ND.B(this);
            if (timeout > MB.A(9348))
            {
                KD.B(this, timeout);
            }
            else
            {
                KD.B(this, MB.A(9352));
            }
            SnmpErrorStatus snmpErrorStatus;
            SnmpVariableWrapper result;
            try
            {
                result = HR.B(this, oid, out snmpErrorStatus);
            }
            catch (Exception ex)
            {
                KD.B(this, num);
                throw ex;
            }
            finally
            {
                KD.B(this, num);
            }
            if (snmpErrorStatus != SnmpErrorStatus.NoError)
            {
                throw MX.A(LB.A(11299));
            }
            return result;
        }
        /// <summary>
        /// Two OIDs that match LB.A(1560) or LB.A(210) under MH.A get a single plain lookup. For
        /// any other OID, the value from VX.A is saved and the lookup is repeated once after
        /// UX.A(MB.A(9360)) when it gives no value. After an exception, one more attempt follows
        /// UX.A(MB.A(9364)). The finally block restores the saved value, including after the early
        /// return.
        /// </summary>
        public SnmpVariableWrapper GetEx(string oid, out SnmpErrorStatus error)
        {
            if (MH.A(oid, LB.A(1560)) || MH.A(oid, LB.A(210)))
            {
                return RU.B(this, oid, out error);
            }
            var isAgent = VX.A(this);
            SnmpVariableWrapper snmpVariableWrapper = null;
            error = SnmpErrorStatus.NoError;
            try
            {
                snmpVariableWrapper = RU.B(this, oid, out error);
                if (snmpVariableWrapper != null && snmpVariableWrapper.SimpleValue != null)
                {
                    return snmpVariableWrapper;
                }
                UX.A(this, MB.A(9360) != 0);
                snmpVariableWrapper = RU.B(this, oid, out error);
            }
            catch (Exception)
            {
                try
                {
                    UX.A(this, MB.A(9364) != 0);
                    snmpVariableWrapper = RU.B(this, oid, out error);
                }
                catch (Exception ex2)
                {
                    snmpVariableWrapper = null;
                    UX.A(this, isAgent);
                    throw ex2;
                }
            }
            finally
            {
                UX.A(this, isAgent);
            }
            return snmpVariableWrapper;
        }
        /// <summary>
        /// Mirrors Get(string) for get-next, using YI.B and the message LB.A(11411).
        /// </summary>
        public SnmpVariableWrapper GetNext(string oid)
        {
            SnmpErrorStatus snmpErrorStatus;
            SnmpVariableWrapper snmpVariableWrapper = YI.B(this, oid, out snmpErrorStatus);
            if (snmpErrorStatus != SnmpErrorStatus.NoError)
            {
                throw MX.A(LB.A(11411));
            }
            return snmpVariableWrapper;
        }
        /// <summary>
        /// Never reads or fills getCache. After each reply the method sleeps for WX.A(this)
        /// milliseconds when that exceeds MB.A(9368), which spaces out the successive calls of a
        /// table walk.
        /// </summary>
        public SnmpVariableWrapper GetNext(string oid, out SnmpErrorStatus error)
        {
            SnmpVariable snmpVariable = null;
            SnmpVariableWrapper snmpVariableWrapper;
            var getNextPdu = CreateGetNextPdu(oid);
            this.SendPdu(getNextPdu);
            this.ReceiveWithRetry(oid, out error, ref snmpVariable);
            if (WX.A(this) > MB.A(9368))
            {
                Thread.Sleep(WX.A(this));
            }
            if (snmpVariable == null || MB.A(9372) == (int)RT.A(snmpVariable) || MB.A(9376) == (int)RT.A(snmpVariable) || MB.A(9380) == (int)RT.A(snmpVariable))
            {
                error = GetErrorStatus(snmpVariable);
                return null;
            }
            error = SnmpErrorStatus.NoError;
            snmpVariableWrapper = NX.A(snmpVariable, NT.B(this));
            return snmpVariableWrapper;
        }
        /// <summary>
        /// A successful receive clears flag and ends the loop. An SnmpException whose message
        /// contains LB.A(11478), the text ReceiveResponse passes to MX.A for a reply that does not
        /// match, sets flag from MB.A(9400), and that decides whether another reply is read. Any
        /// other SnmpException is rethrown. Exceptions of other types pass straight through.
        /// </summary>
        private void ReceiveWithRetry(string oid, out SnmpErrorStatus error, ref SnmpVariable variable)
        {
            var flag = MB.A(9388) != 0;
            error = SnmpErrorStatus.NoError;
            do
            {
                try
                {
                    var iPAddress = this.ReceiveResponse(out variable, out error, MB.A(9396) != 0);
                    flag = false;
                }
                catch (SnmpException ex)
                {
                    if (QK.A(ex).IndexOf(LB.A(11478)) > -1)
                    {
                        flag = MB.A(9400) != 0;
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            while (flag);
        }
        /// <summary>
        /// Shares requestId with CreateGetPdu, so get and get-next requests draw from the same id
        /// sequence.
        /// </summary>
        private GetNextPdu CreateGetNextPdu(string oid)
        {
            var getNextPdu = XX.A();
            SX.A(getNextPdu, this.requestId = this.requestId + MB.A(9404));
            var snmpVariable = PX.A(RX.A(getNextPdu), QX.A(oid));
            return getNextPdu;
        }
        /// <summary>
        /// Maps a failed variable to a status. Null gives MB.A(9428), and the type MB.A(9408) gives
        /// MB.A(9416). The two consecutive types starting at MB.A(9412) give MB.A(9420); for
        /// example, type MB.A(9412)+1 yields offset 1 and so MB.A(9420). Every other type gives
        /// MB.A(9424).
        /// </summary>
        private static SnmpErrorStatus GetErrorStatus(SnmpVariable variable)
        {
            if (variable == null)
            {
                return (SnmpErrorStatus)MB.A(9428);
            }
            int snmpVariableType = (int)RT.A(variable);
            if (snmpVariableType == MB.A(9408))
            {
                return (SnmpErrorStatus)MB.A(9416);
            }
            int offset = snmpVariableType - MB.A(9412);
            if (offset == 0 || offset == 1)
            {
                return (SnmpErrorStatus)MB.A(9420);
            }
            return (SnmpErrorStatus)MB.A(9424);
        }
        /// <summary>
        /// Enforces a floor on the ND.B setting: below MB.A(9432) it is raised to MB.A(9436) and
        /// then restored in finally. YI.B is called a second time when the first call gives no
        /// wrapper or no value. After an exception it is called once more. The status returned is
        /// always the one from the last attempt.
        /// </summary>
        public SnmpVariableWrapper GetNextEx(string oid, out SnmpErrorStatus error)
        {
            int num = ND.B(this);
            if (ND.B(this) < MB.A(9432))
            {
                KD.B(this, MB.A(9436));
            }
            SnmpVariableWrapper snmpVariableWrapper = null;
            error = SnmpErrorStatus.NoError;
            try
            {
                snmpVariableWrapper = YI.B(this, oid, out error);
                if (snmpVariableWrapper == null || (snmpVariableWrapper != null && snmpVariableWrapper.SimpleValue == null))
                {
                    snmpVariableWrapper = YI.B(this, oid, out error);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    snmpVariableWrapper = YI.B(this, oid, out error);
                }
                catch (Exception ex2)
                {
                    snmpVariableWrapper = null;
                    KD.B(this, num);
                    throw ex2;
                }
            }
            finally
            {
                KD.B(this, num);
            }
            return snmpVariableWrapper;
        }
        /// <summary>
        /// Adds columnName to metersTable as int only when it equals LB.A(7294) and valueType is
        /// empty or equals LB.A(11523); in every other case the column is a string column. The
        /// method then walks the subtree under startOid and fills one row per returned entry.
        /// </summary>
        public List<int> GetEntireColumn(string startOid, string prefix, ref DataTable metersTable, string columnName, string valueType)
        {
            int num = default(int);
            var list = new List<int>();

            if (columnName == LB.A(7294))
            {
                if (ME.A(valueType) || valueType == LB.A(11523))
                {
                    FY.A(GY.A(metersTable), columnName, typeof(int));
                }
                else
                {
                    DataColumn dataColumn = FY.A(GY.A(metersTable), columnName, typeof(string));
                }
            }
            else
            {
                DataColumn dataColumn = FY.A(GY.A(metersTable), columnName, typeof(string));
            }
            SnmpErrorStatus snmpErrorStatus;
            SnmpVariableWrapper snmpVariableWrapper = null;
            var text = startOid;
            // num2 counts the entries accepted so far. Rows are addressed as num2 minus a fixed
            // offset, and the same numbers go into the returned list that GetSelectiveColumn later
            // receives as row indexes.
            var num2 = MB.A(9444);
            do
            {
                try
                {
                    // Each request continues from prefix plus the last returned OID. The walk
                    // advances through the subtree one entry at a time and stops at the first
                    // entry outside startOid.
                    snmpVariableWrapper = EY.A(this, prefix + text, out snmpErrorStatus);
                    if (snmpVariableWrapper != null && snmpVariableWrapper.SimpleValue != null && snmpVariableWrapper.Oid.ToString().StartsWith(startOid))
                    {
                        num2 += MB.A(9448);
                        text = snmpVariableWrapper.Oid.ToString();
                        // A row is appended only when the table is still shorter than num2. Rows
                        // created by an earlier column walk are reused, and values from several
                        // columns line up by position.
                        if (metersTable.Rows.Count < num2)
                        {
                            BY.A(AY.A(metersTable), CY.A(metersTable));
                        }
                        // A value parsed as a number is stored as int. If it is above MB.A(9452),
                        // its row number goes into the returned list. If it is at or below
                        // MB.A(9456), the cell becomes DBNull. A value that does not parse is
                        // stored as text.
                        if (TI.A(snmpVariableWrapper.SimpleValue.ToString(), ref num))
                        {
                            if (num > MB.A(9452))
                            {
                                list.Add(num2);
                            }
                            if (num <= MB.A(9456))
                            {
                                metersTable.Rows[num2 - MB.A(9460)][columnName] = DBNull.Value;
                                continue;
                            }
                            metersTable.Rows[num2 - MB.A(9464)][columnName] = num;
                            continue;
                        }
                        metersTable.Rows[num2 - MB.A(9468)][columnName] = snmpVariableWrapper.SimpleValue.ToString();
                        continue;
                    }
                    // Reached when there is no wrapper, no value or an OID outside the subtree.
                    // Breaking here means the while condition never reads a null wrapper.
                    break;
                }
                catch (Exception ex)
                {
                    // Any exception ends the walk. Rows filled before it keep their values, and
                    // the list built so far is returned.
                    string text2 = ex.Message;
                    break;
                }
            }
            while (snmpVariableWrapper.SimpleValue != null && snmpVariableWrapper.Oid.ToString().StartsWith(startOid));
            return list;
        }
        /// <summary>
        /// Fills the new string column LB.A(7351)+columnIndex only for the rows listed in
        /// selectedRowIndexes. It first finds one entry under startOid, then builds each row's OID
        /// from that entry by replacing one split element with the row number.
        /// </summary>
        public void GetSelectiveColumn(string startOid, string prefix, string columnIndex, ref DataTable metersTable, List<int> selectedRowIndexes)
        {
            var text = LB.A(7351) + columnIndex;
            var dataColumn = FY.A(GY.A(metersTable), text, typeof(string));
            SnmpErrorStatus snmpErrorStatus;
            SnmpVariableWrapper snmpVariableWrapper = null;
            var text2 = startOid;
            try
            {
                snmpVariableWrapper = EY.A(this, prefix + text2, out snmpErrorStatus);
                if (snmpVariableWrapper != null && snmpVariableWrapper.SimpleValue != null && snmpVariableWrapper.Oid.ToString().StartsWith(startOid))
                {
                    text2 = snmpVariableWrapper.Oid.ToString();
                    foreach (var current in selectedRowIndexes)
                    {
                        // The OID is split on the character MB.A(9480), and the element at Length
                        // - MB.A(9484) is replaced with the row number. The parts are joined back
                        // with LB.A(5100). The result then serves as the base for the next row's
                        // rewrite.
                        var array = text2.Split(new char[]
                        {
                        (char)MB.A(9480)
                        });
                        array[array.Length - MB.A(9484)] = Convert.ToString(current);
                        text2 = string.Join(LB.A(5100), array);
                        snmpVariableWrapper = HR.B(this, prefix + text2, out snmpErrorStatus);
                        // The row position uses the same offset scheme as GetEntireColumn, so the
                        // numbers it returned address the same rows here.
                        metersTable.Rows[current - MB.A(9488)][text] = snmpVariableWrapper.SimpleValue.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing value, stops the remaining rows silently. Cells
                // already written are kept.
                ex.Message.ToString();
            }
        }
        /// <summary>
        /// Sends one get request, then keeps reading replies to it. Each reply with NoError adds
        /// its variable to the collection and its sender to the queue in step, so ipAddresses[i] is
        /// the address that answered with the i-th variable.
        /// </summary>
        public SnmpVariableCollection GetMultiple(string oid, out IPAddress[] ipAddresses)
        {
            var getPdu = this.CreateGetPdu(oid);
            this.SendPdu(getPdu);
            var snmpVariableCollection = KY.A();
            var queue = new Queue();
            try
            {
                // The loop has no exit of its own. It ends only when ReceiveResponse throws. A
                // SocketException is caught and finishes collection; any other exception
                // propagates.
                for (; ; )
                {
                    SnmpVariable snmpVariable;
                    SnmpErrorStatus snmpErrorStatus;
                    IPAddress iPAddress = this.ReceiveResponse(out snmpVariable, out snmpErrorStatus, MB.A(9492) != 0);
                    if (snmpErrorStatus == SnmpErrorStatus.NoError)
                    {
                        snmpVariableCollection.Add(snmpVariable);
                        queue.Enqueue(iPAddress);
                    }
                }
            }
            catch (SocketException)
            {
            }
            ipAddresses = new IPAddress[queue.Count];
            queue.CopyTo(ipAddresses, MB.A(9496));
            return snmpVariableCollection;
        }

        /// <summary>
        /// Asks sysOid first and hrmOid second, each through GetMultiple. A query whose responders
        /// exceed MB.A(9500), or number MB.A(9508) with an address other than this.IPAddress,
        /// returns right away. Only when neither query triggers does the method reach MB.A(9540).
        /// Any exception yields MB.A(9544).
        /// </summary>
        public bool IsBroadCastIp(string sysOid, string hrmOid)
        {
            try
            {
                IPAddress[] ipAddresses = null;
                SnmpVariableCollection snmpVariableCollection = GetMultiple(sysOid, out ipAddresses);
                if (ipAddresses != null)
                {
                    if (ipAddresses.Length > MB.A(9500))
                    {
                        return MB.A(9504) != 0;
                    }
                    else if (ipAddresses.Length == MB.A(9508))
                    {
                        if (!this.IPAddress.Equals(ipAddresses[MB.A(9512)]))
                        {
                            return MB.A(9516) != 0;
                        }
                    }
                }
                ipAddresses = null;
                snmpVariableCollection = GetMultiple(hrmOid, out ipAddresses);
                if (ipAddresses != null)
                {
                    if (ipAddresses.Length > MB.A(9520))
                    {
                        return MB.A(9524) != 0;
                    }
                    else if (ipAddresses.Length == MB.A(9528))
                    {
                        if (!this.IPAddress.Equals(ipAddresses[MB.A(9532)]))
                        {
                            return MB.A(9536) != 0;
                        }
                    }
                }

                return MB.A(9540) != 0;
            }
            catch (Exception)
            {
                return MB.A(9544) != 0;
            }
        }

        /// <summary>
        /// Reads one datagram, decodes it with the protocol object for the current mode, and
        /// returns the address it came from. The variable and the status come from the reply PDU.
        /// </summary>
        private IPAddress ReceiveResponse(out SnmpVariable variable, out SnmpErrorStatus error, bool waitForData)
        {
            // A new endpoint is built from the target's address and port rather than passing
            // targetEndPoint itself. Only this copy goes to YY.A by ref, so targetEndPoint is not
            // altered.
            EndPoint endPoint = new IPEndPoint(GX.A(this.targetEndPoint), HX.A(this.targetEndPoint));
            byte[] array = null;
            if (waitForData)
            {
                // With waitForData set, ZY.A is first given ND.B(this) scaled by MB.A(9548). When
                // it returns false, EE.A is thrown with a message that includes the ND.B value,
                // before any read is attempted.
                if (ZY.A(this.socket, ND.B(this) * MB.A(9548), (SelectMode)MB.A(9552)))
                {
                    int size = YY.A(this.socket, this.receiveBuffer, ref endPoint);
                    // The reply is copied out of the shared receiveBuffer into an array of exactly
                    // size bytes. This keeps it intact when the buffer is reused by the next
                    // receive.
                    array = new byte[size];
                    XY.A(this.receiveBuffer, array, size);
                }
                else
                    throw EE.A(LB.A(11530) + ND.B(this) + LB.A(11593));
            }
            else
            {
                int size = YY.A(this.socket, this.receiveBuffer, ref endPoint);
                array = new byte[size];
                XY.A(this.receiveBuffer, array, size);
            }
            SnmpProtocolBase snmpProtocolBase = null;
            // The mode tests are the same ones SendPdu makes, in the same order. A reply is
            // decoded with the kind of object its request was built with. Each branch replaces the
            // public protocol field it uses, and a null object raises an MX.A exception with a
            // message specific to that mode.
            if (MU.B(this))
            {
                snmpV3ProtocolBaseForAgent = CreateAgentProtocolBase();
                if (snmpV3ProtocolBaseForAgent != null)
                {
                    TY.A(snmpV3ProtocolBaseForAgent, array, SY.A(defaultUser), RY.A(defaultUser));
                    snmpProtocolBase = snmpV3ProtocolBaseForAgent;
                }
                else
                    throw MX.A(LB.A(11620));
            }
            else if (WY.A(this))
            {
                snmpV3ProtocolBase = VY.A(this, MB.A(9556) != 0);
                if (snmpV3ProtocolBase != null)
                {
                    // NoAuthNoPriv replies are handed over without any credentials. Other levels
                    // pass the user's two secrets, as text when isReadableSnmpV3Pwd is set or as
                    // PrintingUtil.ParseHexKey bytes otherwise.
                    if (UY.A(this.snmpV3User) != SnmpUserSecurityLevel.NoAuthNoPriv)
                    {
                        if (this.isReadableSnmpV3Pwd)
                            TY.A(snmpV3ProtocolBase, array, SY.A(this.snmpV3User), RY.A(this.snmpV3User));
                        else
                            QY.A(snmpV3ProtocolBase, array, PrintingUtil.ParseHexKey(SY.A(this.snmpV3User)), PrintingUtil.ParseHexKey(RY.A(this.snmpV3User)));
                    }
                    else
                        OY.A(snmpV3ProtocolBase, array);
                    snmpProtocolBase = snmpV3ProtocolBase;
                }
                else
                    throw MX.A(LB.A(11681));
            }
            else
            {
                snmpV1ProtocolBase = PY.A(this);
                if (snmpV1ProtocolBase != null)
                {
                    OY.A(snmpV1ProtocolBase, array);
                    snmpProtocolBase = snmpV1ProtocolBase;
                }
                else
                    throw MX.A(LB.A(11730));
            }
            PduBase pduBase = snmpProtocolBase is SnmpVersion1 ? NY.A((SnmpVersion1)snmpProtocolBase) : NY.A((SnmpVersion3)snmpProtocolBase);
            try
            {
                // A reply that is not a ResponsePdu makes this cast throw, and the catch handles
                // it as a ReportPdu. A reply of neither kind lets the second InvalidCastException
                // escape.
                var responsePdu = (ResponsePdu)pduBase;
                // Both the id and a second value read through RX.A and QT.A must match, or the
                // reply is rejected. The message LB.A(11478) used here is the one ReceiveWithRetry
                // looks for when it retries.
                if (MY.A(responsePdu) != this.requestId || QT.A(RX.A(responsePdu)) != MB.A(9560))
                    throw MX.A(LB.A(11478));
                variable = ST.A(RX.A(responsePdu), MB.A(9564));
                error = LY.A(responsePdu);
                return GX.A((IPEndPoint)endPoint);
            }
            catch (InvalidCastException)
            {
                var reportPdu = (ReportPdu)pduBase;
                if (MY.A(reportPdu) != this.requestId || QT.A(RX.A(reportPdu)) != MB.A(9568))
                    throw MX.A(LB.A(11779));
                variable = ST.A(RX.A(reportPdu), MB.A(9572));
                error = LY.A(reportPdu);
                return GX.A((IPEndPoint)endPoint);
            }
        }
        /// <summary>
        /// Builds a fresh protocol object for every send, in the same mode order as
        /// ReceiveResponse. It loads the PDU into that object and passes the resulting bytes with
        /// the socket and targetEndPoint to AZ.A.
        /// </summary>
        private void SendPdu(PduBase pdu)
        {
            try
            {
                if (MU.B(this))
                {
                    snmpV3ProtocolBaseForAgent = CreateAgentProtocolBase();
                    if (snmpV3ProtocolBaseForAgent != null)
                    {
                        CZ.A(snmpV3ProtocolBaseForAgent, pdu);
                        var num = AZ.A(this.socket, EZ.A(snmpV3ProtocolBaseForAgent, SY.A(defaultUser), RY.A(defaultUser)), this.targetEndPoint);
                    }
                    else
                        throw MX.A(LB.A(11620));
                }
                else if (WY.A(this))
                {
                    snmpV3ProtocolBase = VY.A(this, MB.A(9576) != 0);
                    if (snmpV3ProtocolBase != null)
                    {
                        CZ.A(snmpV3ProtocolBase, pdu);
                        byte[] array = null;
                        // The choice between no credentials, text secrets and hex-parsed secrets
                        // follows the same rule ReceiveResponse uses, so a reply can be decoded
                        // with the keys its request was sent with.
                        if (UY.A(this.snmpV3User) != SnmpUserSecurityLevel.NoAuthNoPriv)
                        {
                            if (this.isReadableSnmpV3Pwd)
                                array = EZ.A(snmpV3ProtocolBase, SY.A(this.snmpV3User), RY.A(this.snmpV3User));
                            else
                                array = DZ.A(snmpV3ProtocolBase, PrintingUtil.ParseHexKey(SY.A(this.snmpV3User)), PrintingUtil.ParseHexKey(RY.A(this.snmpV3User)));
                        }
                        else
                            array = BZ.A(snmpV3ProtocolBase);
                        // When no bytes are produced, nothing is sent and no exception is raised.
                        // A following ReceiveResponse then waits for a reply to a request that
                        // never left.
                        if (array != null)
                        {
                            var num = AZ.A(this.socket, array, this.targetEndPoint);
                        }
                    }
                    else
                        throw MX.A(LB.A(11681));
                }
                else
                {
                    snmpV1ProtocolBase = PY.A(this);
                    if (snmpV1ProtocolBase != null)
                    {
                        CZ.A(snmpV1ProtocolBase, pdu);
                        var num = AZ.A(this.socket, BZ.A(snmpV1ProtocolBase), this.targetEndPoint);
                    }
                    else
                        throw MX.A(LB.A(11730));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Tries each candidate from the community text first. SNMPv3 credential sets are tried
        /// only when no community worked and snmpV3Data has more than MB.A(9620) entries. The first
        /// candidate that answers stops the search, and its details are written into
        /// deviceCacheData. A null deviceCacheData is replaced by QU.A() first.
        /// </summary>
        public bool Init(string sysIDOid, string hrmDevIDOid, ref CacheItem deviceCacheData)
        {
            if (deviceCacheData == null)
            {
                deviceCacheData = QU.A();
            }
            var v2cCommunites = this.community;
            YT.B(this, null);
            LU.B(this, MB.A(9580) != 0);
            ZU.B(this, MB.A(9584) != 0);
            var flag = MB.A(9588) != 0;
            this.enableGetCache = MB.A(9592) != 0;
            if (!ME.A(v2cCommunites))
            {
                // Candidates are separated by the character MB.A(9604) and trimmed before use. An
                // exception from one candidate skips to the next. For example, with three
                // candidates where the second answers, the third is never sent.
                var array = v2cCommunites.Split(new char[] { (char)MB.A(9604) });
                var array2 = array;
                for (var i = MB.A(9608); i < array2.Length; i += MB.A(9616))
                {
                    var text = array2[i];
                    try
                    {
                        if (this.TryCommunity(sysIDOid, hrmDevIDOid, ref deviceCacheData, text.Trim()))
                        {
                            flag = MB.A(9612) != 0;
                            break;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            if (!flag && this.snmpV3Data != null)
            {
                if (this.snmpV3Data.Count > MB.A(9620))
                {
                    foreach (var current in this.snmpV3Data.Keys)
                    {
                        ZU.B(this, MB.A(9624) != 0);
                        try
                        {
                            // Each key rebuilds snmpV3User and contextInfo from its array before
                            // the probe. A key whose array yields no usable user fails in
                            // TrySnmpV3User and is skipped like any other failure.
                            this.snmpV3User = YU.B(this, PV.A(this.snmpV3Data, current));
                            this.contextInfo = WU.B(this, PV.A(this.snmpV3Data, current));
                            if (this.HasValidSnmpV3Keys())
                            {
                                this.isReadableSnmpV3Pwd = MB.A(9628) != 0;
                            }
                            else
                                this.isReadableSnmpV3Pwd = MB.A(9632) != 0;
                            if (this.TrySnmpV3User(sysIDOid, hrmDevIDOid, ref deviceCacheData, current))
                            {
                                flag = MB.A(9636) != 0;
                                break;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    // The value ZU.B receives depends on whether any SNMPv3 set succeeded. This
                    // branch runs only when the SNMPv3 path was actually tried.
                    if (flag)
                    {
                        ZU.B(this, MB.A(9640) != 0);
                    }
                    else
                        ZU.B(this, MB.A(9644) != 0);
                }
            }
            this.enableGetCache = MB.A(9648) != 0;
            return flag;
        }
        /// <summary>
        /// Installs communityName through YT.B, then asks sysIDOid. Exceptions from that first
        /// probe are swallowed. The hrmDevIDOid fallback runs without a catch, so its failure
        /// propagates to Init, which moves on to the next candidate. Success needs a wrapper,
        /// NoError and SR.A equal to MB.A(9664).
        /// </summary>
        private bool TryCommunity(string sysIDOid, string hrmDevIDOid, ref CacheItem cacheItem, string communityName)
        {
            this.snmpV1ProtocolBase = null;
            YT.B(this, communityName);
            var snmpErrorStatus = SnmpErrorStatus.NoError;
            SnmpVariableWrapper snmpVariableWrapper = null;
            try
            {
                SnmpVariable snmpVariable = null;
                var getPdu = this.CreateGetPdu(sysIDOid);
                this.SendPdu(getPdu);
                this.ReceiveResponse(out snmpVariable, out snmpErrorStatus, MB.A(9656) != 0);
                snmpVariableWrapper = NX.A(snmpVariable, NT.B(this));
            }
            catch
            {

            }
            if (snmpVariableWrapper == null)
            {
                this.snmpV1ProtocolBase = null;
                SnmpVariable snmpVariable = null;
                var getPdu = this.CreateGetPdu(hrmDevIDOid);
                this.SendPdu(getPdu);
                this.ReceiveResponse(out snmpVariable, out snmpErrorStatus, MB.A(9660) != 0);
                snmpVariableWrapper = NX.A(snmpVariable, NT.B(this));
            }
            if (snmpVariableWrapper != null && snmpErrorStatus == SnmpErrorStatus.NoError)
            {
                if ((int)SR.A(snmpVariableWrapper) == MB.A(9664))
                {
                    if (cacheItem != null)
                    {
                        // The value recorded in the cache item is this.community as it stands
                        // after YT.B, not the communityName parameter.
                        PU.A(cacheItem, this.community);
                    }
                    return MB.A(9668) != 0;
                }
            }
            return MB.A(9672) != 0;
        }

        /// <summary>
        /// Decides whether the stored SNMPv3 secrets are well-formed hex keys. The text derived
        /// from contextInfo must equal LB.A(11820). Security level MB.A(9676) needs both keys
        /// valid; other authenticated levels need only the first. NoAuthNoPriv returns MB.A(9696)
        /// without checking keys.
        /// </summary>
        private bool HasValidSnmpV3Keys()
        {
            if (GC.A(HC.A(KZ.A(this.contextInfo))) == LB.A(11820))
            {
                if (UY.A(this.snmpV3User) != SnmpUserSecurityLevel.NoAuthNoPriv)
                {
                    if ((int)UY.A(this.snmpV3User) == MB.A(9676))
                    {
                        if (IsValidKey(SY.A(this.snmpV3User)))
                        {
                            if (IsValidKey(RY.A(this.snmpV3User)))
                            {
                                return MB.A(9680) != 0;
                            }
                        }
                        return MB.A(9684) != 0;
                    }
                    if (IsValidKey(SY.A(this.snmpV3User)))
                    {
                        return MB.A(9688) != 0;
                    }
                    return MB.A(9692) != 0;
                }
                return MB.A(9696) != 0;
            }
            return MB.A(9700) != 0;
        }
        /// <summary>
        /// Clearing the protocol object and discoveredHeader forces DiscoverEngine to discover
        /// again with the current user. Results from an earlier credential set are not reused.
        /// </summary>
        private bool TrySnmpV3User(string sysIDOid, string hrmDevIDOid, ref CacheItem cacheItem, string key)
        {
            this.snmpV3ProtocolBase = null;
            this.discoveredHeader = null;
            var snmpErrorStatus = SnmpErrorStatus.NoError;
            SnmpVariableWrapper snmpVariableWrapper = null;
            try
            {
                SnmpVariable snmpVariable = null;
                var getPdu = this.CreateGetPdu(sysIDOid);
                this.SendPdu(getPdu);
                var ipAddress = this.ReceiveResponse(out snmpVariable, out snmpErrorStatus, MB.A(9708) != 0);
                snmpVariableWrapper = NX.A(snmpVariable, NT.B(this));
            }
            catch (Exception)
            {

            }
            // Falls back to hrmDevIDOid when sysIDOid gave no wrapper, or gave a value whose SR.A
            // differs from MB.A(9712). A wrapper without a value does not trigger the fallback.
            if (snmpVariableWrapper == null || (snmpVariableWrapper.SimpleValue != null && (int)SR.A(snmpVariableWrapper) != MB.A(9712)))
            {
                try
                {
                    this.snmpV3ProtocolBase = null;
                    this.discoveredHeader = null;
                    SnmpVariable snmpVariable = null;
                    var getPdu = this.CreateGetPdu(hrmDevIDOid);
                    this.SendPdu(getPdu);
                    this.ReceiveResponse(out snmpVariable, out snmpErrorStatus, MB.A(9716) != 0);
                    snmpVariableWrapper = NX.A(snmpVariable, NT.B(this));
                }
                catch (Exception)
                {

                }
            }
            if (snmpVariableWrapper != null && snmpErrorStatus == SnmpErrorStatus.NoError && (int)SR.A(snmpVariableWrapper) == MB.A(9720))
            {
                this.FillCacheItem(ref cacheItem, key);
                return MB.A(9724) != 0;
            }
            // A failed credential set leaves snmpV3User null. Until Init assigns another user,
            // GetSnmpV3ProtocolBase returns null.
            this.snmpV3User = null;
            return MB.A(9728) != 0;
        }
        private bool IsValidKey(string key)
        {
            // A key is valid only if PrintingUtil.ParseHexKey gives a non-null array of the expected
            // length. Any exception counts as invalid.
            try
            {
                var array = PrintingUtil.ParseHexKey(key);
                if (array != null)
                {
                    if (array.Length == MB.A(9732))
                    {
                        return MB.A(9736) != 0;
                    }
                }
            }
            catch
            {

            }
            return MB.A(9740) != 0;
        }
        /// <summary>
        /// Copies the positions of this key's array into the cache item together with
        /// isReadableSnmpV3Pwd. The optional groups are copied only when the array is long enough,
        /// so shorter arrays fill fewer fields. A null cacheItem leaves everything unchanged.
        /// </summary>
        private void FillCacheItem(ref CacheItem cacheItem, string key)
        {
            if (cacheItem != null)
            {
                OU.A(cacheItem, MB.A(9744) != 0);
                SZ.A(cacheItem, PV.A(this.snmpV3Data, key)[MB.A(9748)]);
                RZ.A(cacheItem, PV.A(this.snmpV3Data, key)[MB.A(9752)]);
                QZ.A(cacheItem, this.isReadableSnmpV3Pwd);
                if (PV.A(this.snmpV3Data, key).Length > MB.A(9756))
                {
                    PZ.A(cacheItem, PV.A(this.snmpV3Data, key)[MB.A(9760)]);
                    OZ.A(cacheItem, PV.A(this.snmpV3Data, key)[MB.A(9764)]);
                }
                if (PV.A(this.snmpV3Data, key).Length > MB.A(9768))
                {
                    NZ.A(cacheItem, PV.A(this.snmpV3Data, key)[MB.A(9772)]);
                    MZ.A(cacheItem, PV.A(this.snmpV3Data, key)[MB.A(9776)]);
                }
                if (PV.A(this.snmpV3Data, key).Length > MB.A(9780))
                {
                    LZ.A(cacheItem, PV.A(this.snmpV3Data, key)[MB.A(9784)]);
                }
            }
        }
        /// <summary>
        /// Reads the same array positions as FillCacheItem, with the same length guards. It joins
        /// them into one labelled line and logs it with a prefix chosen by isValid.
        /// </summary>
        private void LogSnmpV3Data(string key, bool isValid)
        {
            var str = LB.A(11839) + key;
            str = str + LB.A(11856) + PV.A(this.snmpV3Data, key)[MB.A(9788)];
            str = str + LB.A(11871) + PV.A(this.snmpV3Data, key)[MB.A(9792)];
            if (PV.A(this.snmpV3Data, key).Length > MB.A(9796))
            {
                str = str + LB.A(11904) + PV.A(this.snmpV3Data, key)[MB.A(9800)];
                str = str + LB.A(11925) + PV.A(this.snmpV3Data, key)[MB.A(9804)];
            }
            if (PV.A(this.snmpV3Data, key).Length > MB.A(9808))
            {
                str = str + LB.A(11946) + PV.A(this.snmpV3Data, key)[MB.A(9812)];
                str = str + LB.A(11967) + PV.A(this.snmpV3Data, key)[MB.A(9816)];
            }
            if (PV.A(this.snmpV3Data, key).Length > MB.A(9820))
            {
                str = str + LB.A(11988) + PV.A(this.snmpV3Data, key)[MB.A(9824)];
            }
            XB.A(this.logger, string.Concat(new object[] { isValid ? LB.A(12030) : LB.A(12017), LB.A(12051), this.IPAddress, LB.A(12098), str }));
        }
        /// <summary>
        /// Builds an SnmpUser from a credential array, or returns null. An empty security name
        /// gives null. Position MB.A(9856) equal to LB.A(690) gives a NoAuthNoPriv user. Otherwise
        /// the algorithm names are parsed with the case-sensitive Enum.Parse; a name that is not an
        /// enum member throws, and the inner catch leaves null. An array too short for the needed
        /// positions is caught by the outer catch and also gives null.
        /// </summary>
        public SnmpUser GetSnmpV3User(string[] snmpV3Values)
        {
            SnmpUser result = null;
            if (snmpV3Values != null)
            {
                try
                {
                    var text = snmpV3Values[MB.A(9852)];
                    if (!ME.A(text))
                    {
                        if (snmpV3Values[MB.A(9856)] != LB.A(690))
                        {
                            try
                            {
                                var text2 = snmpV3Values[MB.A(9860)];

                                var snmpAuthenticationAlgorithm = (SnmpAuthenticationAlgorithm)Enum.Parse(typeof(SnmpAuthenticationAlgorithm), snmpV3Values[MB.A(9864)]);
                                // Position MB.A(9868) equal to LB.A(702) adds the privacy password
                                // and algorithm and gives AuthPriv. Any other value gives
                                // AuthNoPriv with only the authentication password.
                                if (snmpV3Values[MB.A(9868)] == LB.A(702))
                                {
                                    var text3 = snmpV3Values[MB.A(9872)];

                                    var snmpPrivacyAlgorithm = (SnmpPrivacyAlgorithm)Enum.Parse(typeof(SnmpPrivacyAlgorithm), snmpV3Values[MB.A(9876)]);
                                    result = new SnmpUser(text, text2, text3, snmpAuthenticationAlgorithm, snmpPrivacyAlgorithm);
                                    result.SecurityLevel = SnmpUserSecurityLevel.AuthPriv;
                                }
                                else
                                {
                                    result = new SnmpUser(text, text2, snmpAuthenticationAlgorithm);
                                    result.SecurityLevel = SnmpUserSecurityLevel.AuthNoPriv;
                                }
                            }
                            catch
                            {

                            }
                        }
                        else
                        {
                            result = new SnmpUser(text);
                            result.SecurityLevel = SnmpUserSecurityLevel.NoAuthNoPriv;
                        }
                    }
                }
                catch
                {

                }
            }
            return result;
        }
        /// <summary>
        /// Always returns a new object. ContextName is set only when the array has at least
        /// MB.A(9892) entries and the entry is non-empty. A null array throws
        /// NullReferenceException at the Length check.
        /// </summary>
        public SnmpContextInformation GetSnmpV3ContextInformation(string[] snmpV3Values)
        {
            var snmpContextInformation = new SnmpContextInformation();
            if (snmpV3Values.Length >= MB.A(9892))
            {
                if (!ME.A(snmpV3Values[MB.A(9896)]))
                {
                    snmpContextInformation.ContextName = snmpV3Values[MB.A(9900)];
                }
            }
            return snmpContextInformation;
        }
        /// <summary>
        /// Returns null unless snmpV3User has a non-empty SecurityName and DiscoverEngine succeeds.
        /// The security name, message flags and user algorithms are taken from the current user,
        /// and the header values from discoveredHeader. Any exception while building also gives
        /// null.
        /// </summary>
        public SnmpVersion3 GetSnmpV3ProtocolBase(bool forSending)
        {
            if (this.snmpV3User != null)
            {
                if (!ME.A(this.snmpV3User.SecurityName))
                {
                    try
                    {
                        if (this.DiscoverEngine(this.snmpV3User.SecurityLevel))
                        {
                            var snmpVersion = new SnmpVersion3();
                            QAB.A(BAB.A(snmpVersion), this.snmpV3User.SecurityName);
                            OAB.A(BAB.A(snmpVersion), PAB.A(this));
                            MAB.A(BAB.A(snmpVersion), NAB.A(this.discoveredHeader));
                            KAB.A(BAB.A(snmpVersion), LAB.A(this.discoveredHeader));
                            // Only the three listed levels set message flags. A level outside them
                            // leaves the flags as a new SnmpVersion3 has them.
                            switch (this.snmpV3User.SecurityLevel)
                            {
                                case SnmpUserSecurityLevel.AuthPriv:
                                    JAB.A(BAB.A(snmpVersion), (SnmpMessageFlags)MB.A(9904));
                                    break;
                                case SnmpUserSecurityLevel.AuthNoPriv:
                                    JAB.A(BAB.A(snmpVersion), (SnmpMessageFlags)MB.A(9908));
                                    break;
                                case SnmpUserSecurityLevel.NoAuthNoPriv:
                                    JAB.A(BAB.A(snmpVersion), (SnmpMessageFlags)MB.A(9912));
                                    break;
                            }
                            HAB.A(EAB.A(BAB.A(snmpVersion)), IAB.A(EAB.A(this.discoveredHeader)));
                            FAB.A(EAB.A(BAB.A(snmpVersion)), GAB.A(EAB.A(this.discoveredHeader)));
                            CAB.A(EAB.A(BAB.A(snmpVersion)), DAB.A(EAB.A(this.discoveredHeader)));
                            YZ.A(AAB.A(BAB.A(snmpVersion)), ZZ.A(AAB.A(this.discoveredHeader)));
                            return snmpVersion;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Creates the discovery helper on first use. A cached header is reused unless none exists,
        /// or lastDiscoveryTime is set and the age test built from KU.A() and MB.amt(9916) passes.
        /// A discovery that throws is logged and returns MB.A(9924) without updating
        /// lastDiscoveryTime.
        /// </summary>
        private bool DiscoverEngine(SnmpUserSecurityLevel securityLevel)
        {
            if (this.discovery == null)
            {
                this.discovery = BBB.A(this.logger);
            }
            if (this.discovery != null)
            {
                if (this.discoveredHeader == null || (FM.A(this.lastDiscoveryTime, DateTime.MinValue) && YAB.A(ABB.A(KU.A(), this.lastDiscoveryTime), ZAB.A(MB.amt(9916)))))
                {
                    try
                    {
                        switch (securityLevel)
                        {
                            case SnmpUserSecurityLevel.AuthNoPriv:
                            case SnmpUserSecurityLevel.AuthPriv:
                                // Authenticated levels pass either the SnmpUser with text secrets
                                // or the name, algorithms and hex-parsed keys, following
                                // isReadableSnmpV3Pwd. NoAuthNoPriv passes only the endpoint and
                                // ND.B(this).
                                if (this.isReadableSnmpV3Pwd)
                                {
                                    this.discoveredHeader = XAB.A(this.discovery, GX.A(this.targetEndPoint).ToString(), HX.A(this.targetEndPoint), this.snmpV3User, ND.B(this));
                                }
                                else
                                {
                                    this.discoveredHeader = UAB.A(this.discovery, GX.A(this.targetEndPoint).ToString(), HX.A(this.targetEndPoint), this.snmpV3User.SecurityName, WAB.A(this.snmpV3User), PrintingUtil.ParseHexKey(SY.A(this.snmpV3User)), VAB.A(this.snmpV3User), PrintingUtil.ParseHexKey(RY.A(this.snmpV3User)), ND.B(this));
                                }
                                break;
                            case SnmpUserSecurityLevel.NoAuthNoPriv:
                                this.discoveredHeader = TAB.A(this.discovery, GX.A(this.targetEndPoint).ToString(), HX.A(this.targetEndPoint), ND.B(this));
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        XB.A(this.logger, LB.A(12115) + ex.ToString());
                        return MB.A(9924) != 0;
                    }
                    // Updated after every discovery that did not throw, even if it produced no
                    // header. The following test then decides the result from discoveredHeader
                    // alone.
                    this.lastDiscoveryTime = KU.A();
                }
                if (this.discoveredHeader != null)
                    return MB.A(9928) != 0;
                return MB.A(9932) != 0;
            }
            return MB.A(9936) != 0;
        }
        /// <summary>
        /// Builds a new object each call from the current community. A community changed after the
        /// call does not affect objects already returned.
        /// </summary>
        public SnmpVersion1 GetSnmpV1ProtocolBase()
        {
            var snmpVersion = new SnmpVersion1();
            snmpVersion.Community = this.community;
            return snmpVersion;
        }
        /// <summary>
        /// Used for both sending and receiving in agent mode, so every message gets a freshly
        /// configured object. It carries defaultUser's name, fixed flags and algorithms, emptyBytes
        /// for two byte fields and the text LB.A(12271). Outside agent mode EE.A is thrown.
        /// </summary>
        private SnmpVersion3 CreateAgentProtocolBase()
        {
            if (MU.B(this))
            {
                var snmpVersion = new SnmpVersion3();
                QAB.A(BAB.A(snmpVersion), defaultUser.SecurityName);
                JAB.A(BAB.A(snmpVersion), (SnmpMessageFlags)MB.A(9940));
                MAB.A(BAB.A(snmpVersion), (SnmpAuthenticationAlgorithm)MB.A(9944));
                KAB.A(BAB.A(snmpVersion), (SnmpPrivacyAlgorithm)MB.A(9948));
                YZ.A(AAB.A(BAB.A(snmpVersion)), emptyBytes);
                WZ.A(AAB.A(BAB.A(snmpVersion)), LB.A(12271));
                CAB.A(EAB.A(BAB.A(snmpVersion)), emptyBytes);
                return snmpVersion;
            }
            throw EE.A(LB.A(12282));
        }
        /// <summary>
        /// The socket field is set to null after EBB.A and GF.A, so a second Close skips the socket
        /// work. The logger call depends only on WY.A(this).
        /// </summary>
        public void Close()
        {
            if (WY.A(this))
            {
                FBB.A(this.logger);
            }
            if (this.socket != null)
            {
                EBB.A(this.socket);
                GF.A(this.socket);
                this.socket = null;
            }
        }
        public void Dispose()
        {
            IV.B(this);
        }
    }
}
