/*
 * Reads device properties and status over SNMP. Each property id becomes either a GET of an OID
 * mapped in the property storage, or a hand-built read of standard MIB objects and tables. Every
 * GET and walk is checked for an authentication failure, which is raised as an exception.
 * GetPropertyAsync turns that, timeouts and unsupported ids into error RequestResults. Raw SNMP
 * values are normalized by Value and Text before callers see them. Status comes from three Host
 * Resources objects read one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp;
using KDM.AccessDevice.DeviceController.Core.PropertyStorage;
using Lextm.SharpSnmpLib;
using OBROVIK.Utility.DomainModel.Device.Enums;
using SnmpTimeoutException = Lextm.SharpSnmpLib.Messaging.TimeoutException;

namespace KDM.AccessDevice.DeviceController
{
    /// <summary>Generic controller that reads a device over SNMP from the standard MIBs (system group, IF/IP, Host Resources,
    /// Entity and Printer MIB). A read the device does not answer in time gives <see cref="RequestResult.ERROR_TIMEOUT"/>.</summary>
    public class SnmpDeviceController : DeviceController
    {
        /// <summary>
        /// Values of the supply type column that ReadTonersAsync keeps; rows of any other type are
        /// skipped.
        /// </summary>
        private const int SupplyTypeToner = 3;
        private const int SupplyTypeWasteToner = 4;
        /// <summary>
        /// Sort order for toner rows. A colorant listed here sorts by its position; toners with
        /// another or unknown colorant sort after black, and the waste toner box comes last.
        /// </summary>
        private static readonly string[] ColorantOrder = { "cyan", "magenta", "yellow", "black" };

        /// <summary>
        /// Each controller owns its adaptor. The target is built once from the SNMP parameters, and
        /// each property read derives its own target from it with the call's additional parameters.
        /// </summary>
        private readonly SnmpAdaptor adaptor = new SnmpAdaptor();
        private readonly SnmpTarget target;

        public SnmpDeviceController(AdaptorParams adaptorParams)
            : base(adaptorParams)
        {
            target = new SnmpTarget(adaptorParams.AdaptorSnmpParams);
        }

        /// <summary>
        /// Same address the base would give, read directly, since this class never has a wrapped
        /// implementation.
        /// </summary>
        public override string IpAddress => AdaptorParams.AdaptorSnmpParams.Address;

        public override async Task<object> GetPropertyAsync(int propID, Hashtable additionalParams)
        {
            // Only the three exception types below are translated; any other exception from the
            // adaptor reaches the caller.
            try
            {
                object value = await ReadPropertyAsync(propID, target.With(additionalParams));
                // A null value becomes ERROR_NO_VALUE rather than null. A null comes from a
                // missing object or a non-success answer.
                return value != null ? new RequestResult(value) : RequestResult.Error(RequestResult.ERROR_NO_VALUE, $"Device gave no value for property {propID}");
            }
            catch (PropertyNotSupportedException e)
            {
                return RequestResult.Error(RequestResult.ERROR_NOT_SUPPORTED, e.Message);
            }
            catch (SnmpTimeoutException e)
            {
                return RequestResult.Error(RequestResult.ERROR_TIMEOUT, e.Message);
            }
            catch (DeviceControllerAuthenticationException e)
            {
                return RequestResult.Error(RequestResult.ERROR_AUTHENTICATION, e.Message);
            }
        }

        /// <summary>Status from hrDeviceStatus, hrPrinterStatus and hrPrinterDetectedErrorState; NotConnected when the device does not answer.</summary>
        public override async Task<DeviceStatus> GetDeviceStatusAsync()
        {
            IList<Variable> values;
            try
            {
                // The three objects are fetched by separate GETs in order. A timeout on any of
                // them gives NotConnected, and a non-success answer gives null, hence Unknown. An
                // authentication failure is not caught here and propagates.
                values = await GetAsync(target, Mib.Instance.GetOid("hrDeviceStatus", 1), Mib.Instance.GetOid("hrPrinterStatus", 1), Mib.Instance.GetOid("hrPrinterDetectedErrorState", 1));
            }
            catch (SnmpTimeoutException)
            {
                return DeviceStatus.NotConnected;
            }
            if (values == null)
            {
                return DeviceStatus.Unknown;
            }
            // Values of an unexpected type fall back to 0, which matches none of the codes tested
            // below.
            int deviceStatus = values[0].Data is int d ? d : 0;
            int printerStatus = values[1].Data is int p ? p : 0;
            // Only the first octet of the error-state bits is examined; an empty or missing value
            // reads as no errors.
            byte errorState = values[2].Data is byte[] bytes && bytes.Length > 0 ? bytes[0] : (byte)0;

            // Bits are tested in a fixed order and the first match wins. For example, errorState
            // 0x30 (bits 0x10 and 0x20) gives AddToner, not LowToner.
            if ((errorState & 0x01) != 0)
                return DeviceStatus.CallService;
            if ((errorState & 0x04) != 0)
                return DeviceStatus.PaperJam;
            if ((errorState & 0x08) != 0)
                return DeviceStatus.CoverOpen;
            if ((errorState & 0x10) != 0)
                return DeviceStatus.AddToner;
            if ((errorState & 0x40) != 0)
                return DeviceStatus.AddPaper;
            if ((errorState & 0x20) != 0)
                return DeviceStatus.LowToner;
            if ((errorState & 0x80) != 0)
                return DeviceStatus.LowPaper;
            // Reached only when none of the bits above is set; deviceStatus 5 also gives Offline.
            if ((errorState & 0x02) != 0 || deviceStatus == 5)
                return DeviceStatus.Offline;
            // With no error bit set, printerStatus decides. For example, 3 gives READY, and any
            // value outside 3 to 5 gives OTHER.
            switch (printerStatus)
            {
                case 3:
                    return DeviceStatus.READY;
                case 4:
                    return DeviceStatus.JOB;
                case 5:
                    return DeviceStatus.SLEEP;
                default:
                    return DeviceStatus.OTHER;
            }
        }

        private async Task<object> ReadPropertyAsync(int propID, SnmpTarget requestTarget)
        {
            // A storage OID takes precedence over every case below, so mapping an id there
            // bypasses its special handling.
            string oid = SnmpPropertyStorage.GetOid(propID);
            if (oid != null)
            {
                // ?[0] guards the null GetAsync returns on a non-success answer; Value turns a
                // missing object into null as well.
                return Value((await GetAsync(requestTarget, oid))?[0]);
            }
            switch (propID)
            {
                case DPROP.KDMPGetDeviceIPAddress:
                    return IpAddress;

                case DPROP.KDMPGetDeviceType:
                    // Colorant count of marker 1 on device 1: more than one means Color, 0 or 1
                    // means Monochrome, and a value that is not an int gives null.
                    return Value((await GetAsync(requestTarget, Mib.Instance.GetOid("prtMarkerProcessColorants") + ".1.1"))?[0]) is int colorants
                        ? (colorants > 1 ? "Color" : "Monochrome")
                        : null;

                case DPROP.KDMPGetTotalCountOfPagesForAllFunctions:
                    // The normalized value is returned as read; no conversion to int happens here.
                    return Value((await GetAsync(requestTarget, Mib.Instance.GetOid("prtMarkerLifeCount") + ".1.1"))?[0]);

                case DPROP.KDMPGetDeviceMACAddress:
                    return await ReadMacAddressAsync(requestTarget);

                case DPROP.KDMPGetNamesOfSupportedTonerKinds:
                    // Names and levels each walk both tables again; both lists share the order set
                    // by ReadTonersAsync.
                    return new ArrayList((await ReadTonersAsync(requestTarget)).Select(t => t.name).ToList());

                case DPROP.KDMPGetLevelsOfSupportedTonerKinds:
                    return new ArrayList((await ReadTonersAsync(requestTarget)).Select(t => t.level).ToList());

                case DPROP.KDMPGetAlerts:
                    return await ReadAlertsAsync(requestTarget);

                default:
                    // GetPropertyAsync turns this into ERROR_NOT_SUPPORTED.
                    throw new PropertyNotSupportedException(propID);
            }
        }

        private async Task<string> ReadMacAddressAsync(SnmpTarget requestTarget)
        {
            var ifIndex = Value((await GetAsync(requestTarget, Mib.Instance.GetOid("ipAdEntIfIndex") + "." + IpAddress))?[0]) as int? ?? 1;
            // Only a 6-byte array is formatted, as colon-separated uppercase hex such as
            // 00:1A:2B:3C:4D:5E. Any other value gives null.
            return Value((await GetAsync(requestTarget, Mib.Instance.GetOid("ifPhysAddress", ifIndex)))?[0]) is byte[] mac && mac.Length == 6
                ? string.Join(":", mac.Select(b => b.ToString("X2")))
                : null;
        }

        /// <summary>Toners (by colorant: cyan, magenta, yellow, black) and the waste toner box, with their level in percent
        /// (the device's own negative code where it gives no level: -2 unknown, -3 some remaining).</summary>
        private async Task<List<(string name, int level)>> ReadTonersAsync(SnmpTarget requestTarget)
        {
            // Both tables are walked in full before rows are matched. A supplies row finds its
            // colorant by its device index plus its colorant-index column.
            var supplies = await WalkTableAsync(requestTarget, Mib.Instance.GetOid("prtMarkerSuppliesTable"));
            var colorants = await WalkTableAsync(requestTarget, Mib.Instance.GetOid("prtMarkerColorantTable"));
            var toners = new List<(string name, int level, int order)>();
            foreach (var row in supplies)
            {
                // Columns used: 5 type, 6 name, 8 maximum, 9 level, 3 colorant index. Missing or
                // non-int values fall back to the defaults shown.
                int type = row.Value.TryGetValue(5, out var t) && t is int ti ? ti : 0;
                if (type != SupplyTypeToner && type != SupplyTypeWasteToner)
                    continue;
                string name = row.Value.TryGetValue(6, out var n) ? Text(n) : null;
                int level = row.Value.TryGetValue(9, out var l) && l is int li ? li : -2;
                int max = row.Value.TryGetValue(8, out var m) && m is int mi ? mi : -2;
                // Integer percent only when both values are known; for example, level 300 of max
                // 1200 gives 25. A negative level keeps its code, and an unknown max leaves the
                // raw level.
                if (level >= 0 && max > 0)
                    level = level * 100 / max;
                int order = ColorantOrder.Length;
                // The colorant key joins the row's first index part with the colorant index; for
                // example, row "1.2" with colorant 3 looks up "1.3". Column 4 of that row is the
                // colorant name.
                if (type == SupplyTypeToner && row.Value.TryGetValue(3, out var c) && c is int colorantIndex
                    && colorants.TryGetValue(row.Key.Split('.')[0] + "." + colorantIndex, out var colorant) && colorant.TryGetValue(4, out var colorantValue))
                {
                    int index = Array.IndexOf(ColorantOrder, Text(colorantValue)?.ToLowerInvariant());
                    // A name not in ColorantOrder keeps order 4, after black. Waste toner gets 5,
                    // so it sorts last.
                    order = index >= 0 ? index : order;
                }
                else if (type == SupplyTypeWasteToner)
                {
                    order = ColorantOrder.Length + 1;
                }
                toners.Add((name, level, order));
            }
            // OrderBy is stable, so rows with equal order keep the order they had when walked.
            return toners.OrderBy(t => t.order).Select(t => (t.name, t.level)).ToList();
        }

        /// <summary>Rows of prtAlertTable as [severity, training level, group, group index, location, code, description].</summary>
        private async Task<ArrayList> ReadAlertsAsync(SnmpTarget requestTarget)
        {
            var alerts = new ArrayList();
            foreach (var row in await WalkTableAsync(requestTarget, Mib.Instance.GetOid("prtAlertTable")))
            {
                var alert = new ArrayList();
                // Seven entries per alert, from columns 2 to 8; a missing column adds null so
                // positions stay fixed.
                for (int column = 2; column <= 8; column++)
                {
                    row.Value.TryGetValue(column, out var value);
                    // Byte strings become text; other values are added as walked.
                    alert.Add(value is byte[] ? Text(value) : value);
                }
                alerts.Add(alert);
            }
            return alerts;
        }

        /// <summary>Rows of a table ("entry" OID) by row index (the OID part after the column), each as column -> value.</summary>
        private async Task<Dictionary<string, Dictionary<int, object>>> WalkTableAsync(SnmpTarget requestTarget, string entryOid)
        {
            var data = await adaptor.SendWalkAsync(requestTarget, entryOid);
            CheckStatus(data);
            var rows = new Dictionary<string, Dictionary<int, object>>();
            foreach (var variable in data.Variables)
            {
                // Strips the entry OID and its dot, then splits once. For example, entry +
                // ".9.1.2" gives column "9" and row "1.2".
                string[] rest = variable.Id.Substring(entryOid.Length + 1).Split(new[] { '.' }, 2);
                // A variable with a column but no row index is skipped.
                if (rest.Length < 2)
                    continue;
                if (!rows.TryGetValue(rest[1], out var row))
                    rows[rest[1]] = row = new Dictionary<int, object>();
                // The column part is parsed as an integer; a later variable for the same cell
                // overwrites the earlier one.
                row[int.Parse(rest[0])] = variable.Data;
            }
            return rows;
        }

        /// <summary>
        /// One GET per OID in sequence, with each later answer's first variable appended to the
        /// first answer's list, so results keep the OIDs' order. Any non-success answer ends the
        /// call with null.
        /// </summary>
        private async Task<IList<Variable>> GetAsync(SnmpTarget requestTarget, params string[] oids)
        {
            SnmpData data = null;
            foreach (string oid in oids)
            {
                var answer = await adaptor.SendGetAsync(requestTarget, oid);
                CheckStatus(answer);
                if (answer.OpStatus != OperationStatus.Success)
                    return null;
                if (data == null)
                    data = answer;
                else
                    data.Variables.Add(answer.Variables[0]);
            }
            return data?.Variables;
        }

        /// <summary>
        /// GetPropertyAsync maps this exception to ERROR_AUTHENTICATION; GetDeviceStatusAsync lets
        /// it propagate.
        /// </summary>
        private static void CheckStatus(SnmpData data)
        {
            if (data.OpStatus == OperationStatus.AuthenticationFailed)
                throw new DeviceControllerAuthenticationException("Authentication failed", OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatusInfo.AUTHENTICATION_FAILED);
        }

        private static object Value(Variable variable)
        {
            if (variable == null || !variable.Exists)
                return null;
            switch (variable.Data)
            {
                // A 6-byte octet string with any non-printable byte stays as bytes so
                // ReadMacAddressAsync can format it. Every other byte array becomes the variable's
                // text.
                case byte[] bytes when variable.Type == SnmpType.OctetString && bytes.Length == 6 && bytes.Any(b => b < 0x20 || b > 0x7E):
                    return bytes;
                case byte[] _:
                    return variable.ToString();
                // Unsigned values come back as long, not int, so int patterns elsewhere do not
                // match them.
                case uint u:
                    return (long)u;
                case ulong ul:
                    return (long)ul;
                default:
                    return variable.Data;
            }
        }

        private static string Text(object value)
        {
            // Bytes are decoded as UTF-8 with trailing NULs removed, so "black\0\0" gives "black".
            // Other values use ToString, and null stays null.
            return value is byte[] bytes ? System.Text.Encoding.UTF8.GetString(bytes).TrimEnd('\0') : value?.ToString();
        }
    }
}
