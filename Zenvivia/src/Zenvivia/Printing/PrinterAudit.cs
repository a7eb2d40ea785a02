/*
 * Audits a printer over SNMP by filling a PrinterAuditData record and its grouped rows
 * (consumables, markers, input trays and alerts) through an IPrinterManager. ExecuteAudit drives
 * the audit: it stores the manager's text encoding in a static field, then runs each step only
 * when the output declares the matching field or group, so the caller's field set decides what
 * gets queried. Consumable rows come from one of several sources, chosen by the audit method
 * string and the OID path prefix, with a table walk as the fallback when none of them yields a
 * populated row. Later steps read what earlier ones wrote: colours come from consumables, colour
 * capability comes from colours, and a temporary consumable template is removed at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using NetToolWorks.Snmp;

namespace Zenvivia.Printing
{
	/// <summary>
	/// This class carries out printer auditing through SNMP.
	/// </summary>
	public sealed class PrinterAudit : IPrinterAuditor
	{
		#region statics
		/// <summary>
		/// Model strings compared for equality with the model text in ExecuteAudit's marker step; a
		/// "vendor" device whose model equals one of them has every marker's counter unit set to 7.
		/// </summary>
		static readonly string[] PrintServerRange =
		{
			".1.3.6.1.4.1.77.1.2.1.1",
			".1.3.6.1.4.1.77.1.2.1.1.1.3",
			".1.3.6.1.4.1.77.1.2.1.1.1.4",
			".1.3.6.1.4.1.77.1.2.1.1.1.5"
		};

		/// <summary>
		/// Loaded once, when the type initializes, from an embedded resource. OrderBytesForModel
		/// treats each key as a case-insensitive regular expression over make plus model, and each
		/// value as a comma-separated model list that may begin with '!'.
		/// </summary>
		static readonly Hashtable printerMakeModelHash = (Hashtable)PrintingUtil.GetEmbeddedData( PrintingUtil.EmbeddedDataResourcePrefix + @"\MakeAndModel.oid" );

		/// <summary>
		/// Shared by every instance. ExecuteAudit assigns the manager's encoding before any step
		/// runs, and the description, alert and page-count decoding read it, so those helpers
		/// depend on being called from within an audit.
		/// </summary>
		static Encoding Encoding;
		Logger CircularLogger;
		#endregion

		#region constructors
		public PrinterAudit( Logger logger )
		{
			CircularLogger = logger;
		}
		#endregion

		#region Silver array support
		/// <summary>
		/// Advances a cursor over a tag-length-value token list. spaceind becomes the tag position
		/// just after the previous record, datalength the hex length token that follows that tag,
		/// and readind the index of the record's last data token. Example: tokens 00 01 C8 04 01
		/// FE, starting from readind -1, give tag index 0, length 1 and readind 2; the next call
		/// gives tag index 3, length 1 and readind 5. Past the end only spaceind moves, which ends
		/// the caller's loop; a tag with no length token throws.
		/// </summary>
		public static void IncInd( ref List<string> data, ref Int32 spaceind, ref Int32 datalength, ref Int32 readind )
		{
			spaceind = readind + 1;
			if ( spaceind < data.Count )
			{
				datalength = Convert.ToInt32( data[spaceind + 1], 16 );
				readind = spaceind + 1 + datalength;
			}
		}

		/// <summary>
		/// Joins the noctets data tokens that follow the tag at startind and its length token into
		/// one hex number and halves it with integer division. Example: tag "00", length "01" and
		/// "C8" with noctets 1 give 0xC8 = 200, returned as 100; an odd value loses its remainder.
		/// </summary>
		static int GetHexVal( List<string> data, Int32 startind, Int32 noctets )
		{
			Int32 val = 0;
			String hextoparse = "";
			for ( Int32 i = 0; i < noctets; i++ )
				hextoparse += data[startind + 2 + i];

			val = Convert.ToInt32( hextoparse, 16 ) / 2;

			return val;
		}

		/// <summary>
		/// Joins the tokens the same way as GetHexVal but does not halve the result: tag 00, length
		/// 02 and data 01 2C with noctets 2 parse "012C" to 300. More than eight hex digits throw
		/// an overflow exception.
		/// </summary>
		public static Int32 GetHexValNotDiv( List<string> data, Int32 startind, Int32 noctets )
		{
			Int32 val = 0;
			String hextoparse = "";
			for ( Int32 i = 0; i < noctets; i++ )
				hextoparse += data[startind + 2 + i];

			val = Convert.ToInt32( hextoparse, 16 );

			return val;
		}

		/// <summary>
		/// Reads the raw value and turns two marker values into out parameters: 255 sets capacity
		/// to -3, and 254 sets capacity to -2 and level to 0. Any other value leaves level and
		/// capacity as the caller passed them. unit becomes 19 in every case, and the raw number is
		/// returned.
		/// </summary>
		static int GetHexValWithFlags( List<string> data, Int32 startind, Int32 noctets, ref Int32 level, ref Int32 capacity, ref Int32 unit )
		{
			Int32 val = GetHexValNotDiv( data, startind, noctets );
			if ( val == 255 )
			{
				capacity = -3;
			}
			else if ( val == 254 )
			{
				capacity = -2;
				level = 0;
			}

			unit = 19;
			return val;
		}
		#endregion

		#region hardware address
		/// <summary>
		/// First tries a direct GET of the table row for interfaceindex. When that yields no usable
		/// address or throws, it walks the table from its start. A SocketException from the walk
		/// triggers one more walk over the alternate transport, and the finally block restores the
		/// manager's previous transport setting however that walk ends. Any other failure returns
		/// null.
		/// </summary>
		private static string GetMacAddress( IPrinterManager pman, string path, string tableoid, int interfaceindex )
		{
			try
			{
				// A negative index means GetInterfaceIndex found no matching row, so only the walk
				// is tried.
				if ( interfaceindex >= 0 )
				{
					SnmpVariableWrapper valar = pman.Get( path + tableoid + "." + interfaceindex );
					if ( valar != null )
					{
						string mac = FormatMacAddress( valar, path );
						if ( mac != null )
							return mac;
					}
				}
			}
			catch ( Exception )
			{
			}

			string lastoid = tableoid;
			try
			{
				return WalkMacAddress( pman, path, tableoid, ref lastoid );
			}
			catch ( SocketException )
			{
				// The first walk advanced lastoid, so it is reset here and the retry starts again
				// at the table root.
				lastoid = tableoid;
				Boolean previous = pman.UseAlternateTransport;
				try
				{
					pman.UseAlternateTransport = true;
					return WalkMacAddress( pman, path, tableoid, ref lastoid );
				}
				catch ( Exception )
				{
					return null;
				}
				finally
				{
					pman.UseAlternateTransport = previous;
				}
			}
			catch ( Exception )
			{
				return null;
			}
		}

		/// <summary>
		/// Walks the table one row at a time until a row formats into an address. For paths
		/// starting with '1' the path is prefixed to the OID. Paths starting with '#' use plain
		/// GETs with ".0" appended instead of GET-NEXT, and any other path queries the bare OID.
		/// The loop ends only by returning an address or by throwing InvalidOperationException when
		/// a row is missing, lies outside the table or isn't an octet string; the caller turns that
		/// exception into null.
		/// </summary>
		private static string WalkMacAddress( IPrinterManager pman, string path, string tableoid, ref string lastoid )
		{
			while ( true )
			{
				string oid = lastoid;
				if ( path.StartsWith( "1" ) )
					oid = path + lastoid;
				if ( path.StartsWith( "#" ) )
					oid = oid + ".0";

				SnmpVariableWrapper valar;
				SnmpErrorStatus errorstatus;
				if ( path.StartsWith( "#" ) )
					valar = pman.Get( oid );
				else
					valar = pman.GetNextFromIp( oid, out errorstatus );

				if ( valar == null || !valar.GetOid().Contains( tableoid + '.' ) || valar.GetSnmpType() != SnmpTypes.OctetString )
					throw new InvalidOperationException();

				string mac = FormatMacAddress( valar, path );
				if ( !String.IsNullOrEmpty( mac ) )
					return mac;

				// Continuing from the returned OID moves the walk past a row whose value was
				// rejected.
				lastoid = valar.GetOid();
			}
		}

		/// <summary>
		/// For '1' paths, the value's text form is read as space-separated octets and rejoined with
		/// dashes, e.g. "0A 0B 0C 0D 0E 0F" becomes "0A-0B-0C-0D-0E-0F", with no further checks.
		/// Otherwise only a six-byte value is accepted, and it is formatted as uppercase hex pairs.
		/// </summary>
		private static string FormatMacAddress( SnmpVariableWrapper valar, string path )
		{
			string pattern = "^([0-9A-F]{2}-){5}[0-9A-F]{2}$";

			if ( path.StartsWith( "1" ) )
			{
				if ( !String.IsNullOrEmpty( Convert.ToString( valar.GetIVal() ) ) )
					return String.Join( "-", Convert.ToString( valar.GetIVal() ).Split( ' ' ) );
			}

			byte[] bytes = valar.GetValue();
			if ( bytes != null && bytes.Length == 6 )
			{
				string[] octets = new string[bytes.Length];
				for ( int i = 0; i < octets.Length; i++ )
					octets[i] = String.Format( "{0:X2}", bytes[i] );

				string mac = String.Join( "-", octets );
				if ( Regex.IsMatch( mac, pattern ) )
				{
					// An address containing three zero octets in a row, or ending in three FF
					// octets, is rejected, so the walk moves on to the next row.
					if ( mac.Contains( "00-00-00" ) || mac.EndsWith( "00-00-00" ) || mac.EndsWith( "FF-FF-FF" ) )
						return null;
					return mac;
				}
			}

			return null;
		}

		/// <summary>
		/// Finds the interface index for the device address by walking the address table, where a
		/// row's OID ends with the address and its value is the index. For '1' paths the address is
		/// first taken from the table itself through FindIpAddress. The starting value of -1 comes
		/// back when the walk ends or fails before any row matches.
		/// </summary>
		private static int GetInterfaceIndex( IPrinterManager pman, string path, string tableoid )
		{
			int index = -1;
			string address = Convert.ToString( pman.Address );

			if ( path.StartsWith( "1" ) )
			{
				string found = FindIpAddress( pman, path, tableoid );
				if ( !String.IsNullOrEmpty( found ) )
					address = found;
			}

			SnmpErrorStatus errorstatus;
			SnmpVariableWrapper valar = null;
			string query = tableoid;

			do
			{
				try
				{
					valar = pman.GetNextFromIp( path + query, out errorstatus );
					if ( valar != null && valar.GetIVal() != null &&
						Convert.ToString( valar.GetOid() ).StartsWith( tableoid ) )
					{
						query = Convert.ToString( valar.GetOid() );
						// The address is matched as a suffix of the row OID, e.g. an OID ending
						// .10.0.0.5 for the address 10.0.0.5.
						if ( query.EndsWith( address ) && Int32.TryParse( Convert.ToString( valar.GetIVal() ), out index ) )
							break;
					}
				}
				catch ( Exception )
				{
					break;
				}

				if ( valar == null || valar.GetIVal() == null )
					break;
			}
			while ( Convert.ToString( valar.GetOid() ).StartsWith( tableoid ) );

			return index;
		}

		private static string FindIpAddress( IPrinterManager pman, string path, string tableoid )
		{
			StringBuilder address = new StringBuilder();
			SnmpErrorStatus errorstatus;
			SnmpVariableWrapper valar = null;
			string query = tableoid;

			do
			{
				try
				{
					valar = pman.GetNextFromIp( path + query, out errorstatus );
					if ( valar != null && valar.GetIVal() != null &&
						Convert.ToString( valar.GetOid() ).StartsWith( tableoid ) )
					{
						query = Convert.ToString( valar.GetOid() );
						string[] parts = query.Split( '.' );
						if ( parts != null && parts.Length > 4 )
						{
							address = new StringBuilder();
							for ( int i = parts.Length - 4; i <= parts.Length - 1; i++ )
								address.Append( parts[i] + "." );
							address.Remove( address.Length - 1, 1 );

							if ( !String.IsNullOrEmpty( address.ToString() ) && !address.ToString().StartsWith( "127.0.0.1" ) )
								break;
						}
					}
				}
				catch ( Exception )
				{
					break;
				}

				if ( valar == null || valar.GetIVal() == null )
					break;
			}
			while ( Convert.ToString( valar.GetOid() ).StartsWith( tableoid ) );

			return address.ToString();
		}

		/// <summary>
		/// Chooses the tables to search from make and model. A manufacturer starting with "vendor"
		/// together with a model containing "series" searches a single vendor table; any other
		/// device tries two standard tables in order.
		/// </summary>
		private static void Audit_MacAddress( IPrinterManager pman, string path, PrinterAuditData output )
		{
			List<string> tables = new List<string>();

			if ( output[AuditField.Manufacturer] != null &&
				Convert.ToString( output[AuditField.Manufacturer] ).ToLower().StartsWith( "vendor" ) &&
				output[AuditField.Model] != null &&
				Convert.ToString( output[AuditField.Model] ).ToLower().Contains( "series" ) )
			{
				tables.Add( ".1.3.6.1.4.1.0.1.2.1.6" );
			}
			else
			{
				tables.Add( ".1.3.6.1.2.1.2.2.1.6" );
				tables.Add( ".1.3.6.1.2.1.4.22.1.2" );
			}

			// The interface index is looked up once and reused for every table. The first table
			// that yields a non-empty address wins, and later tables are not queried.
			int interfaceindex = GetInterfaceIndex( pman, path, ".1.3.6.1.2.1.4.20.1.2" );

			foreach ( string table in tables )
			{
				string mac = GetMacAddress( pman, path, table, interfaceindex );
				if ( !String.IsNullOrEmpty( mac ) )
				{
					output[AuditField.MacAddress] = mac;
					break;
				}
			}
		}

		/// <summary>
		/// copies the hardware address bytes, reversing them for the makes and models listed in the
		/// embedded make and model table.
		/// </summary>
		public byte[] OrderBytesForModel( PrinterAuditData target, byte[] source )
		{
			byte[] result;
			string make = target[AuditField.Manufacturer] != null ? Convert.ToString( target[AuditField.Manufacturer] ) : "";
			string model = target[AuditField.Model] != null ? Convert.ToString( target[AuditField.Model] ) : "";
			string makemodel = make + model;

			// For makes starting with "VENDOR", a value longer than six bytes keeps only its last
			// six. Every other value is copied whole. Both branches build a new array, so the
			// caller's array is never reordered in place.
			if ( makemodel.ToUpper().StartsWith( "VENDOR" ) && source.Length > 6 )
			{
				result = new byte[6];
				Array.Copy( source, source.Length - 6, result, 0, 6 );
			}
			else
			{
				result = new byte[source.Length];
				source.CopyTo( result, 0 );
			}

			// The Hashtable's enumeration order decides which key is tried first. Only the first
			// key whose pattern matches make plus model is used, and the loop ends there either
			// way. A list starting with '!' reverses the bytes only when the model is listed, e.g.
			// "!A,B" with model B reverses. A plain list reverses unless the model is listed, e.g.
			// "A,B" with model C reverses. The model comparison is exact and case-sensitive.
			foreach ( string key in printerMakeModelHash.Keys )
			{
				Regex r = new Regex( key, RegexOptions.IgnoreCase );
				if ( r.IsMatch( makemodel ) )
				{
					string[] models = ( (string)printerMakeModelHash[key] ).Split( ',' );
					List<string> modellist = new List<string>( models.Length );
					modellist.AddRange( models );

					if ( modellist[0].StartsWith( "!" ) )
					{
						modellist[0] = modellist[0].Replace( "!", "" );
						if ( !modellist.Contains( model ) )
							break;
						Array.Reverse( result );
						break;
					}

					if ( modellist.Contains( model ) )
						break;
					Array.Reverse( result );
					break;
				}
			}

			return result;
		}
		#endregion

		#region consumables
		/// <summary>
		/// Walks one table column per requested field and spreads the values over new rows built
		/// from the first template row's field set; the n-th value of each walk goes to row n.
		/// Fields the template lacks, or that have no OID, are skipped. Returns null when the group
		/// is missing, when nothing was written or when anything outside the per-value handling
		/// throws; the caller then keeps the existing rows.
		/// </summary>
		private PrinterAuditData[] Audit_SkewFieldDataWithOidQueries( AuditField[] targetfields, String[] poids, IPrinterManager ip, String basepoi,
			PrinterAuditData t )
		{
			PrinterAuditData[] auditings = null;

			try
			{
				if ( !t.AuditData.TryGetValue( AuditGroup.Consumable, out auditings ) )
				{
					return null;
				}

				List<PrinterAuditData> targets = new List<PrinterAuditData>();
				Boolean modified = false;

				for ( int i = 0; i < targetfields.Length; i++ )
				{
					if ( !auditings[0].ContainsKey( targetfields[i] ) )
						continue;

					if ( String.IsNullOrEmpty( poids[i] ) )
						continue;

					int mi = 0;
					String outerstr = poids[i];
					String pi = outerstr;
					SnmpVariableWrapper valar = null;

					do
					{
						try
						{
							SnmpErrorStatus errorstatus;
							String oid = basepoi + pi;
							valar = ip.GetNextFromIp( oid, out errorstatus );
							// Only consumable levels get the longer-timeout retries; other fields
							// keep the first answer.
							valar = RetryWithLongerTimeout( ip, oid, valar, targetfields[i] );

							// The walk stops at the first missing value or at the first OID
							// outside the column prefix, so each column is read in a single pass
							// up to its end.
							if ( valar == null || valar.GetIVal() == null ||
								!Convert.ToString( valar.GetOid() ).StartsWith( outerstr ) )
								break;

							pi = Convert.ToString( valar.GetOid() );

							// A row is added when this walk goes past the rows that earlier fields
							// created, so the longest column decides the row count.
							if ( mi >= targets.Count )
								targets.Add( new PrinterAuditData( auditings[0].GetFields() ) );

							if ( targetfields[i] == AuditField.ConsumableDescription )
							{
								// Splits a description into a name and any parenthesised part
								// numbers, e.g. "Black Toner (P1)(P2)" gives the name "Black
								// Toner" and the part number text "P1, P2". NUL characters and
								// double quotes are removed from the name.
								Match m = new Regex( @"^(?<name>[^(]+)(\((?<partnumber>[^)]+)\)\s*)*$" )
									.Match( Convert.ToString( valar.GetIVal() ) );

								if ( m.Success )
								{
									targets[mi][targetfields[i]] =
										m.Groups["name"].Value.Replace( "\0", "" ).Replace( "\"", "" ).Trim();

									if ( m.Groups["partnumber"].Captures.Count > 0 )
									{
										String partnumbers = "";
										foreach ( Capture c in m.Groups["partnumber"].Captures )
										{
											if ( String.IsNullOrEmpty( partnumbers ) )
												partnumbers = partnumbers + c.Value;
											else
												partnumbers = partnumbers + ", " + c.Value;
										}
										targets[mi][AuditField.ConsumablePartNumber] = partnumbers;
									}
								}
								else
								{
									// A description the pattern rejects, such as one starting with
									// '(' or with an unclosed parenthesis, is stored through the
									// octet-string decoder using the shared encoding.
									String rets = Convert.ToString( valar.GetIVal() );
									if ( !String.IsNullOrEmpty( rets ) )
										targets[mi][targetfields[i]] = PrintingUtil.DecodeOctetString( rets, Encoding );
								}
							}
							else
							{
								targets[mi][targetfields[i]] = valar.GetIVal();
							}

							// The array index is filled only when it is blank, so it records the
							// row's position in walk order.
							if ( auditings[0].ContainsKey( AuditField.ObjectArrayIndex ) )
							{
								if ( targets[mi][AuditField.ObjectArrayIndex] == null )
									targets[mi][AuditField.ObjectArrayIndex] = mi;
							}

							mi++;
							modified = true;
						}
						catch ( Exception )
						{
							break;
						}

						if ( valar.GetIVal() == null )
							break;
					}
					while ( Convert.ToString( valar.GetOid() ).StartsWith( outerstr ) );
				}

				// The returned rows include neither the template row nor any existing rows;
				// callers replace the whole group with them.
				if ( modified )
					return targets.ToArray();
			}
			catch ( Exception )
			{
			}

			return null;
		}

		/// <summary>
		/// Repeats only a consumable-level query that got no answer: first with double and then
		/// with quadruple the manager's timeout, e.g. 1000 becomes 2000 and then 4000. The finally
		/// block always restores the original timeout. Failures in either retry are swallowed, so
		/// the caller just sees null.
		/// </summary>
		private SnmpVariableWrapper RetryWithLongerTimeout( IPrinterManager pman, string oid, SnmpVariableWrapper current, AuditField field )
		{
			SnmpErrorStatus errorstatus;
			SnmpVariableWrapper result = current;
			int timeout = pman.Timeout;

			if ( field == AuditField.ConsumableLevel && current == null )
			{
				try
				{
					try
					{
						try
						{
							pman.Timeout = timeout * 2;
							result = pman.GetNextFromIp( oid, out errorstatus );
						}
						catch
						{
						}

						if ( result == null )
						{
							pman.Timeout = timeout * 4;
							result = pman.GetNextFromIp( oid, out errorstatus );
						}
					}
					catch
					{
					}
				}
				finally
				{
					pman.Timeout = timeout;
				}
			}

			return result;
		}

		/// <summary>
		/// Fills rows by a direct GET of instance j + 1 for each j from first up to last - 1, so
		/// zero-based positions map to one-based instances. It starts from a copy of the existing
		/// rows: position first overwrites any row already there, and a missing position is
		/// appended using the first row's field set. The group is replaced only when a value was
		/// written; an exception outside the per-value handling leaves it untouched.
		/// </summary>
		static void SetIndexedArrayValues( AuditGroup outstruct, AuditField[] outfields, String[] outidxs,
			IPrinterManager pmgr, String baseoid, PrinterAuditData newtarget, string auditmethod, int first, int last, AuditField indexfield )
		{
			PrinterAuditData[] outtgts = null;

			try
			{
				if ( !newtarget.AuditData.TryGetValue( outstruct, out outtgts ) )
					return;

				List<PrinterAuditData> res = new List<PrinterAuditData>( outtgts );
				Boolean modified = false;

				for ( int i = 0; i < outfields.Length; i++ )
				{
					if ( !outtgts[0].ContainsKey( outfields[i] ) )
						continue;

					if ( String.IsNullOrEmpty( outidxs[i] ) )
						continue;

					int row = first;
					String query = baseoid + outidxs[i] + ".";

					for ( int j = first; j < last; j++ )
					{
						try
						{
							// Preset to a generic error so that a GET which throws is treated as a
							// failure and ends this column.
							SnmpErrorStatus errorstatus = SnmpErrorStatus.SNMP_GENERR;
							SnmpVariableWrapper valar = null;

							try
							{
								valar = pmgr.GetFromIp( query + ( j + 1 ), out errorstatus );
							}
							catch
							{
							}

							// A missing instance is skipped without advancing row, so the next
							// value fills the same row. Any other error ends the column.
							if ( errorstatus == SnmpErrorStatus.SNMP_NOSUCHNAME )
								continue;

							if ( errorstatus != SnmpErrorStatus.SNMP_OK )
								break;

							if ( valar.GetIVal() != null )
							{
								if ( row >= res.Count )
									res.Add( new PrinterAuditData( outtgts[0].GetFields() ) );

								res[row][outfields[i]] = valar.GetIVal();
								modified = true;

								// The index field is set only when the row has that field and it
								// is still empty; it takes the row position.
								if ( outtgts[0].ContainsKey( indexfield ) )
								{
									if ( res[row][indexfield] == null )
										res[row][indexfield] = row;
								}
							}

							row++;
						}
						catch ( Exception )
						{
							break;
						}
					}
				}

				if ( modified )
					newtarget.AuditData[outstruct] = res.ToArray();
			}
			catch ( Exception )
			{
			}
		}

		static void SetStaticArrayValues( AuditGroup outstruct, AuditField[] outfields, String[] outidxs,
			IPrinterManager pmgr, String baseoid, PrinterAuditData newtarget )
		{
			PrinterAuditData[] outtgts = null;

			if ( !newtarget.AuditData.TryGetValue( outstruct, out outtgts ) )
				return;

			List<PrinterAuditData> res = new List<PrinterAuditData>( outtgts );
			Boolean modified = false;

			if ( modified )
			{
				newtarget.AuditData[outstruct] = res.ToArray();
				return;
			}

			newtarget.AuditData.Remove( outstruct );
		}

		/// <summary>
		/// Reads the consumable table one instance per pass through SetIndexedArrayValues. Each
		/// pass fills position index. The loop continues only while the group then holds exactly
		/// index + 1 rows and the new row holds a value. Example: with only the template row, pass
		/// 0 writes into row 0; if instance 2 is missing, pass 1 adds nothing, the count stays 1
		/// and the loop stops.
		/// </summary>
		private void Audit_ConsumablesByIndex( IPrinterManager pman, string path, PrinterAuditData output, string auditmethod )
		{
			PrinterAuditData[] rows = null;

			try
			{
				int index = 0;
				Boolean more;

				do
				{
					AuditField[] fields = new AuditField[] {
						AuditField.ConsumableType,
						AuditField.ConsumableDescription,
						AuditField.ConsumableColorantIndex,
						AuditField.ConsumableMaxCapacity,
						AuditField.ConsumableLevel,
						AuditField.ConsumableColor
					};

					// Aligned with fields. The empty last entry leaves ConsumableColor to the
					// colorant lookup and description matching in ExecuteAudit.
					String[] oids = new String[] {
						".1.3.6.1.2.1.43.11.1.1.5.1",
						".1.3.6.1.2.1.43.11.1.1.6.1",
						".1.3.6.1.2.1.43.11.1.1.3.1",
						".1.3.6.1.2.1.43.11.1.1.8.1",
						".1.3.6.1.2.1.43.11.1.1.9.1",
						String.Empty
					};

					SetIndexedArrayValues( AuditGroup.Consumable, fields, oids, pman, path, output, auditmethod,
						index, index + 1, AuditField.ObjectArrayIndex );

					if ( !output.AuditData.TryGetValue( AuditGroup.Consumable, out rows ) )
						break;

					if ( rows.Length != index + 1 )
						break;

					int current = index;
					index = current + 1;
					more = PrintingUtil.HasAnyValue( rows[current] );
				}
				while ( more );
			}
			catch ( Exception )
			{
			}
		}

		/// <summary>
		/// Reads the vendor supply table with the same positional walk as the standard table, then
		/// renumbers each row's unit through unitmap; units outside the map keep the device's
		/// value. The consumable group is replaced only when the walk returned rows.
		/// </summary>
		private void Audit_VendorConsumables( IPrinterManager pman, string path, PrinterAuditData output )
		{
			Dictionary<int, int> unitmap = new Dictionary<int, int>();
			unitmap.Add( 1, 3 );
			unitmap.Add( 2, 4 );
			unitmap.Add( 3, 5 );
			unitmap.Add( 4, 6 );
			unitmap.Add( 5, 7 );
			unitmap.Add( 6, 8 );
			unitmap.Add( 7, 11 );
			unitmap.Add( 8, 12 );
			unitmap.Add( 9, 13 );
			unitmap.Add( 10, 14 );
			unitmap.Add( 11, 15 );
			unitmap.Add( 12, 16 );

			AuditField[] fields = new AuditField[] {
				AuditField.ConsumableType,
				AuditField.ConsumableDescription,
				AuditField.ConsumableColorantIndex,
				AuditField.ConsumableMaxCapacity,
				AuditField.ConsumableLevel,
				AuditField.ConsumableUnit
			};

			String[] oids = new String[] {
				".1.3.6.1.4.1.0.1.1.1.5",
				".1.3.6.1.4.1.0.1.1.1.6",
				".1.3.6.1.4.1.0.1.1.1.3",
				".1.3.6.1.4.1.0.1.1.1.8",
				".1.3.6.1.4.1.0.1.1.1.9",
				".1.3.6.1.4.1.0.1.1.1.7"
			};

			PrinterAuditData[] rows = Audit_SkewFieldDataWithOidQueries( fields, oids, pman, path, output );
			if ( rows != null )
			{
				foreach ( PrinterAuditData row in rows )
				{
					if ( row.ContainsKey( AuditField.ConsumableUnit ) && row[AuditField.ConsumableUnit] != null &&
						unitmap.ContainsKey( (int)row[AuditField.ConsumableUnit] ) )
						row[AuditField.ConsumableUnit] = unitmap[(int)row[AuditField.ConsumableUnit]];
				}

				output.AuditData[AuditGroup.Consumable] = rows;
			}
		}

		/// <summary>
		/// Adds accessory rows in a fixed order: four colour drums, then the fuser, the belt and
		/// the waste box. Each call sees the rows that earlier calls appended, and nothing is added
		/// when the consumable group is missing.
		/// </summary>
		private void Audit_Accessories( IPrinterManager pman, string path, PrinterAuditData output )
		{
			this.Audit_ColorUnit( pman, path, output, "Black" );
			this.Audit_ColorUnit( pman, path, output, "Cyan" );
			this.Audit_ColorUnit( pman, path, output, "Magenta" );
			this.Audit_ColorUnit( pman, path, output, "Yellow" );
			this.Audit_FuserUnit( pman, path, output );
			this.Audit_BeltUnit( pman, path, output );
			this.Audit_WasteTonerBox( pman, path, output );
		}

		/// <summary>
		/// Queries a level and capacity pair indexed 1 to 4 for Black, Cyan, Magenta and Yellow,
		/// and builds a drum row only when both reads return a value. Any other colour name queries
		/// nothing. The new row's array index is the row count before appending, and the row is
		/// left out when ContainsConsumable finds a match for the prefix "drum".
		/// </summary>
		private void Audit_ColorUnit( IPrinterManager pman, string path, PrinterAuditData output, string colorname )
		{
			PrinterAuditData[] templates = null;
			if ( !output.AuditData.TryGetValue( AuditGroup.Consumable, out templates ) )
				return;

			List<PrinterAuditData> rows = new List<PrinterAuditData>( templates );
			int count = rows.Count;
			PrinterAuditData row = new PrinterAuditData( templates[0].GetFields() );
			Boolean found = false;
			int unit = -1;
			SnmpErrorStatus errorstatus;
			SnmpVariableWrapper valar;

			switch ( colorname )
			{
			case "Black":
				unit = 1;
				break;
			case "Cyan":
				unit = 2;
				break;
			case "Magenta":
				unit = 3;
				break;
			case "Yellow":
				unit = 4;
				break;
			}

			if ( unit != -1 )
			{
				string leveloid = String.Concat( path, ".1.3.6.1.4.1.0.2.1.1.", unit );
				try
				{
					valar = pman.GetFromIp( leveloid, out errorstatus );
					if ( valar != null && valar.GetIVal() != null )
					{
						row[AuditField.ConsumableLevel] = valar.GetIVal();
						found = true;
					}
					else
						found = false;
				}
				catch ( Exception )
				{
					found = false;
				}

				if ( found )
				{
					string capacityoid = String.Concat( path, ".1.3.6.1.4.1.0.2.1.2.", unit );
					try
					{
						valar = pman.GetFromIp( capacityoid, out errorstatus );
						if ( valar != null && valar.GetIVal() != null )
						{
							row[AuditField.ConsumableMaxCapacity] = valar.GetIVal();
							found = true;
						}
						else
							found = false;
					}
					catch ( Exception )
					{
						found = false;
					}
				}
			}
			else
			{
				found = false;
			}

			if ( found )
			{
				row[AuditField.ObjectArrayIndex] = count;
				row[AuditField.ConsumableColor] = colorname.ToLower();
				row[AuditField.ConsumableDescription] = colorname + " Drum Unit";
				row[AuditField.ConsumableType] = 9;

				if ( !ContainsConsumable( output.AuditData[AuditGroup.Consumable], row, "drum" ) )
				{
					rows.Add( row );
					output.AuditData[AuditGroup.Consumable] = rows.ToArray();
				}
			}
		}

		private void Audit_FuserUnit( IPrinterManager pman, string path, PrinterAuditData output )
		{
			AddFixedConsumable( pman, path, output, ".1.3.6.1.4.1.0.2.2.1.0", ".1.3.6.1.4.1.0.2.2.2.0", "Fuser Unit", "Fuser Unit", 15 );
		}

		private void Audit_BeltUnit( IPrinterManager pman, string path, PrinterAuditData output )
		{
			AddFixedConsumable( pman, path, output, ".1.3.6.1.4.1.0.2.3.1.0", ".1.3.6.1.4.1.0.2.3.2.0", "Belt Unit", "Belt Unit", 16 );
		}

		private void Audit_WasteTonerBox( IPrinterManager pman, string path, PrinterAuditData output )
		{
			AddFixedConsumable( pman, path, output, ".1.3.6.1.4.1.0.2.4.1.0", ".1.3.6.1.4.1.0.2.4.2.0", "Waste Toner Box", "Waste Toner", 4 );
		}

		/// <summary>
		/// Shared by the fuser, belt and waste box probes. Both the level and the capacity OIDs
		/// must return a value before a row is built. duplicatekey is the description prefix
		/// ContainsConsumable looks for; e.g. "Waste Toner" matches an existing "Waste Toner Box"
		/// row of type 4, and the new row is then not added. An added row means the group receives
		/// a newly built array.
		/// </summary>
		private void AddFixedConsumable( IPrinterManager pman, string path, PrinterAuditData output,
			string leveloid, string capacityoid, string description, string duplicatekey, int consumabletype )
		{
			PrinterAuditData[] templates = null;
			if ( !output.AuditData.TryGetValue( AuditGroup.Consumable, out templates ) )
				return;

			List<PrinterAuditData> rows = new List<PrinterAuditData>( templates );
			int count = rows.Count;
			PrinterAuditData row = new PrinterAuditData( templates[0].GetFields() );
			Boolean found = false;
			SnmpErrorStatus errorstatus;
			SnmpVariableWrapper valar;

			try
			{
				valar = pman.GetFromIp( path + leveloid, out errorstatus );
				if ( valar != null && valar.GetIVal() != null )
				{
					row[AuditField.ConsumableLevel] = valar.GetIVal();
					found = true;
				}
				else
					found = false;
			}
			catch ( Exception )
			{
				found = false;
			}

			if ( found )
			{
				try
				{
					valar = pman.GetFromIp( path + capacityoid, out errorstatus );
					if ( valar != null && valar.GetIVal() != null )
					{
						row[AuditField.ConsumableMaxCapacity] = valar.GetIVal();
						found = true;
					}
					else
						found = false;
				}
				catch ( Exception )
				{
					found = false;
				}
			}

			if ( found )
			{
				row[AuditField.ObjectArrayIndex] = count;
				row[AuditField.ConsumableDescription] = description;
				row[AuditField.ConsumableType] = consumabletype;

				if ( !ContainsConsumable( output.AuditData[AuditGroup.Consumable], row, duplicatekey ) )
				{
					rows.Add( row );
					output.AuditData[AuditGroup.Consumable] = rows.ToArray();
				}
			}
		}

		/// <summary>
		/// A match needs a description prefix (case-insensitive), equal colour text
		/// (case-sensitive) when the candidate has a colour and, when the candidate has a type,
		/// a row type starting with the
		/// candidate's type.
		/// </summary>
		private bool ContainsConsumable( PrinterAuditData[] existing, PrinterAuditData candidate, string description )
		{
			if ( existing == null )
				return false;

			Boolean found = false;

			foreach ( PrinterAuditData row in existing )
			{
				// An empty prefix skips every row, so the result is false whenever description is
				// empty.
				if ( String.IsNullOrEmpty( description ) )
					continue;

				if ( row[AuditField.ConsumableDescription] == null )
					continue;

				// Example: a candidate with colour "cyan" and type 9 matches a row described "Cyan
				// Drum Unit" with colour "cyan" and type 9. It doesn't match the same row coloured
				// "Cyan", because colour text is compared exactly.
				if ( !Convert.ToString( row[AuditField.ConsumableDescription] ).ToLower().StartsWith( description.ToLower() ) ||
					row[AuditField.ConsumableColor] == null && candidate[AuditField.ConsumableColor] != null )
					continue;

				if ( candidate[AuditField.ConsumableColor] != null &&
					!Convert.ToString( row[AuditField.ConsumableColor] ).Equals( Convert.ToString( candidate[AuditField.ConsumableColor] ) ) )
					continue;

				if ( candidate[AuditField.ConsumableType] != null )
				{
					if ( row[AuditField.ConsumableType] == null )
						continue;

					if ( !Convert.ToString( row[AuditField.ConsumableType] ).ToLower()
						.StartsWith( Convert.ToString( candidate[AuditField.ConsumableType] ).ToLower() ) )
						continue;
				}

				found = true;
				break;
			}

			return found;
		}

		/// <summary>
		/// Decodes one vendor value that packs every supply into tag-length-value records of hex
		/// tokens, and turns known tags into consumable rows built from the given field list. Each
		/// tag fixes the description, colour and type; the data supplies the level, or the capacity
		/// and unit markers through GetHexValWithFlags. After parsing, overlapping tags for the
		/// same part are pruned and the remaining rows are renumbered from 0 and replace the group.
		/// If nothing was parsed or the read failed, the group is removed.
		/// </summary>
		private void Audit_ParseSupplyBlob( IPrinterManager pman, string path, PrinterAuditData output, AuditField[] fields )
		{
			Dictionary<string, PrinterAuditData> found = new Dictionary<string, PrinterAuditData>();

			try
			{
				// A null reply throws on the next use and lands in the outer catch; found stays
				// empty, so the group is removed.
				SnmpVariableWrapper valar = pman.GetFromIp( path + ".1.3.6.1.4.1.0.3.1.0" );
				List<string> tokens = new List<string>();
				string hex = "";

				// With a path prefix, the value arrives as text of space-separated hex pairs, and
				// only two-character pieces are kept. Without a prefix, the raw bytes are rendered
				// as hex, e.g. bytes 0x00 0x01 0xC8 become "00 01 C8".
				if ( !String.IsNullOrEmpty( path ) )
				{
					hex = Encoding.GetString( valar.GetValue() );
					string[] parts = hex.Split( ' ' );
					hex = "";
					foreach ( string part in parts )
					{
						if ( part.Length == 2 )
							hex = hex + part + " ";
					}
					hex = hex.Trim();
				}
				else
				{
					byte[] bytes = valar.GetValue();
					hex = BitConverter.ToString( bytes );
					hex = hex.Replace( "-", " " );
				}

				// Tokenizes on every two-digit hex run. An empty token list makes the next index
				// throw, which also ends in group removal.
				Regex r = new Regex( "[0-9A-Fa-f]{2}" );
				Match m = r.Match( hex );
				if ( m.Success )
				{
					tokens.Add( m.Value );
					while ( m.NextMatch().Success )
					{
						m = m.NextMatch();
						tokens.Add( m.Value );
					}
				}

				// A trailing FF token is treated as a terminator and dropped so that it isn't read
				// as a tag.
				if ( tokens[tokens.Count - 1].ToUpper().Equals( "FF" ) )
					tokens.RemoveAt( tokens.Count - 1 );

				int spaceind = 0;
				int datalength = 0;
				int readind = -1;
				// Starting from readind -1 places spaceind on the first tag, at index 0.
				IncInd( ref tokens, ref spaceind, ref datalength, ref readind );

				int recordindex = 0;

				// Both indexes must stay in range. A readind past the end means the last record's
				// data is cut short, and the loop stops before reading it.
				while ( spaceind < tokens.Count && readind < tokens.Count )
				{
					string tag = tokens[spaceind].ToUpper();
					Boolean create = false;
					string description = "";
					string color = "";
					int consumabletype = -1;
					int level = -1;
					int capacity = -1;
					int unit = -1;
					int raw;

					// Unknown tags create no row but still advance the cursor by their length, so
					// later records stay aligned.
					switch ( tag )
					{
					case "00":
						description = "Black Toner";
						level = GetHexVal( tokens, spaceind, datalength );
						color = "black";
						consumabletype = 3;
						create = true;
						break;
					case "01":
						description = "Black Toner";
						level = GetHexVal( tokens, spaceind, datalength );
						color = "black";
						consumabletype = 3;
						create = true;
						break;
					case "02":
						description = "Black Toner";
						raw = GetHexValWithFlags( tokens, spaceind, datalength, ref level, ref capacity, ref unit );
						color = "black";
						consumabletype = 3;
						create = true;
						break;
					case "03":
						description = "Black Toner";
						raw = GetHexValWithFlags( tokens, spaceind, datalength, ref level, ref capacity, ref unit );
						color = "black";
						consumabletype = 3;
						create = true;
						break;
					case "04":
						description = "Waste Toner Box";
						raw = GetHexValWithFlags( tokens, spaceind, datalength, ref level, ref capacity, ref unit );
						consumabletype = 4;
						create = true;
						break;
					case "05":
						description = "Waste Toner Box";
						level = GetHexVal( tokens, spaceind, datalength );
						consumabletype = 4;
						create = true;
						break;
					case "06":
						level = GetHexVal( tokens, spaceind, datalength );
						description = "Black Drum Unit";
						color = "black";
						consumabletype = 9;
						create = true;
						break;
					case "07":
						raw = GetHexValWithFlags( tokens, spaceind, datalength, ref level, ref capacity, ref unit );
						description = "Black Drum Unit";
						consumabletype = 9;
						color = "black";
						create = true;
						break;
					case "08":
						raw = GetHexVal( tokens, spaceind, datalength );
						// The halved value is scaled against 255, e.g. data FF halves to 127 and
						// gives 127 * 100 / 255 = 49.
						level = raw * 100 / 255;
						description = "Black Drum Life";
						consumabletype = 9;
						color = "black";
						create = true;
						break;
					case "09":
						level = GetHexVal( tokens, spaceind, datalength );
						description = "Cyan Drum Unit";
						color = "cyan";
						consumabletype = 9;
						create = true;
						break;
					case "0A":
						raw = GetHexValWithFlags( tokens, spaceind, datalength, ref level, ref capacity, ref unit );
						description = "Cyan Drum Unit";
						consumabletype = 9;
						color = "cyan";
						create = true;
						break;
					case "0B":
						raw = GetHexVal( tokens, spaceind, datalength );
						level = raw * 100 / 255;
						description = "Cyan Drum Life";
						consumabletype = 9;
						color = "cyan";
						create = true;
						break;
					case "0C":
						level = GetHexVal( tokens, spaceind, datalength );
						description = "Magenta Drum Unit";
						color = "magenta";
						consumabletype = 9;
						create = true;
						break;
					case "0D":
						raw = GetHexValWithFlags( tokens, spaceind, datalength, ref level, ref capacity, ref unit );
						description = "Magenta Drum Unit";
						consumabletype = 9;
						color = "magenta";
						create = true;
						break;
					case "0E":
						raw = GetHexVal( tokens, spaceind, datalength );
						level = raw * 100 / 255;
						description = "Magenta Drum Life";
						consumabletype = 9;
						color = "magenta";
						create = true;
						break;
					case "0F":
						level = GetHexVal( tokens, spaceind, datalength );
						description = "Yellow Drum Unit";
						color = "yellow";
						consumabletype = 9;
						create = true;
						break;
					case "10":
						raw = GetHexValWithFlags( tokens, spaceind, datalength, ref level, ref capacity, ref unit );
						description = "Yellow Drum Unit";
						consumabletype = 9;
						color = "yellow";
						create = true;
						break;
					case "11":
						raw = GetHexVal( tokens, spaceind, datalength );
						level = raw * 100 / 255;
						description = "Yellow Drum Life";
						consumabletype = 9;
						color = "yellow";
						create = true;
						break;
					case "12":
						description = "Cyan Toner";
						level = GetHexVal( tokens, spaceind, datalength );
						color = "cyan";
						consumabletype = 3;
						create = true;
						break;
					case "13":
						description = "Cyan Toner";
						raw = GetHexValWithFlags( tokens, spaceind, datalength, ref level, ref capacity, ref unit );
						color = "cyan";
						consumabletype = 3;
						create = true;
						break;
					case "14":
						description = "Magenta Toner";
						level = GetHexVal( tokens, spaceind, datalength );
						color = "magenta";
						consumabletype = 3;
						create = true;
						break;
					case "15":
						raw = GetHexValWithFlags( tokens, spaceind, datalength, ref level, ref capacity, ref unit );
						description = "Magenta Toner";
						color = "magenta";
						consumabletype = 3;
						create = true;
						break;
					case "16":
						level = GetHexVal( tokens, spaceind, datalength );
						description = "Yellow Toner";
						color = "yellow";
						consumabletype = 3;
						create = true;
						break;
					case "17":
						raw = GetHexValWithFlags( tokens, spaceind, datalength, ref level, ref capacity, ref unit );
						description = "Yellow Toner";
						color = "yellow";
						consumabletype = 3;
						create = true;
						break;
					case "18":
						level = GetHexVal( tokens, spaceind, datalength );
						description = "Fuser Unit";
						consumabletype = 15;
						create = true;
						break;
					case "19":
						raw = GetHexValWithFlags( tokens, spaceind, datalength, ref level, ref capacity, ref unit );
						description = "Fuser Unit";
						consumabletype = 15;
						create = true;
						break;
					case "1A":
						level = GetHexVal( tokens, spaceind, datalength );
						description = "Paper Feed Kit";
						consumabletype = 1;
						create = true;
						break;
					case "1B":
						level = GetHexVal( tokens, spaceind, datalength );
						description = "Transfer Roller";
						consumabletype = 16;
						create = true;
						break;
					}

					// A value is copied only when the field list has that field and the value was
					// set; -1 means unset.
					if ( create )
					{
						PrinterAuditData row = new PrinterAuditData( fields );

						if ( row.ContainsKey( AuditField.ConsumableDescription ) && !String.IsNullOrEmpty( description ) )
							row[AuditField.ConsumableDescription] = description;

						if ( row.ContainsKey( AuditField.ConsumableType ) && consumabletype != -1 )
							row[AuditField.ConsumableType] = consumabletype;

						if ( row.ContainsKey( AuditField.ConsumableColor ) )
						{
							if ( !String.IsNullOrEmpty( color ) )
								row[AuditField.ConsumableColor] = color;
						}

						if ( row.ContainsKey( AuditField.ConsumableMaxCapacity ) && capacity != -1 )
							row[AuditField.ConsumableMaxCapacity] = capacity;

						// Levels above 100 are dropped. A tag read through GetHexValWithFlags
						// writes level 0 only for the 254 marker and otherwise leaves the level at
						// -1, so it writes no level.
						if ( row.ContainsKey( AuditField.ConsumableLevel ) && level != -1 && level <= 100 )
							row[AuditField.ConsumableLevel] = level;

						if ( row.ContainsKey( AuditField.ConsumableUnit ) && unit != -1 )
							row[AuditField.ConsumableUnit] = unit;

						// found is keyed by tag, so a repeated tag keeps only its last record.
						// recordindex is provisional and is rewritten after pruning.
						row[AuditField.ObjectArrayIndex] = recordindex++;
						found[tag] = row;
					}

					try
					{
						// Running out of tokens in the middle of a record throws from IncInd; the
						// catch keeps the rows parsed so far.
						IncInd( ref tokens, ref spaceind, ref datalength, ref readind );
					}
					catch
					{
						break;
					}
				}
			}
			catch ( Exception )
			{
			}

			// Prunes overlapping readings. For each drum colour, the first tag of the triple
			// removes the other two, and the second removes the third, e.g. 06, 07 and 08 all
			// present leave only 06. For the pairs 00/01, 04/05, 12/13, 14/15, 16/17 and 18/19,
			// the first tag removes the second.
			if ( found.Count > 0 )
			{
				if ( found.ContainsKey( "06" ) )
				{
					found.Remove( "07" );
					found.Remove( "08" );
				}
				else if ( found.ContainsKey( "07" ) )
				{
					found.Remove( "08" );
				}

				if ( found.ContainsKey( "09" ) )
				{
					found.Remove( "0A" );
					found.Remove( "0B" );
				}
				else if ( found.ContainsKey( "0A" ) )
				{
					found.Remove( "0B" );
				}

				if ( found.ContainsKey( "0C" ) )
				{
					found.Remove( "0D" );
					found.Remove( "0E" );
				}
				else if ( found.ContainsKey( "0D" ) )
				{
					found.Remove( "0E" );
				}

				if ( found.ContainsKey( "0F" ) )
				{
					found.Remove( "10" );
					found.Remove( "11" );
				}
				else if ( found.ContainsKey( "10" ) )
				{
					found.Remove( "11" );
				}

				if ( found.ContainsKey( "04" ) )
					found.Remove( "05" );

				if ( found.ContainsKey( "00" ) )
					found.Remove( "01" );

				if ( found.ContainsKey( "12" ) )
					found.Remove( "13" );

				if ( found.ContainsKey( "14" ) )
					found.Remove( "15" );

				if ( found.ContainsKey( "16" ) )
					found.Remove( "17" );

				if ( found.ContainsKey( "18" ) )
					found.Remove( "19" );

				// Rows are copied in the dictionary's enumeration order and then renumbered from 0
				// to n - 1, so the indexes assigned during parsing don't survive.
				output.AuditData[AuditGroup.Consumable] = new PrinterAuditData[found.Count];
				found.Values.CopyTo( output.AuditData[AuditGroup.Consumable], 0 );

				for ( int i = 0; i < output.AuditData[AuditGroup.Consumable].Length; i++ )
					output.AuditData[AuditGroup.Consumable][i][AuditField.ObjectArrayIndex] = i;

				return;
			}

			output.AuditData.Remove( AuditGroup.Consumable );
		}

		/// <summary>
		/// Builds a single "Ink" row whose level is the vendor value and replaces the whole
		/// consumable group with it. Any failure, including a null reply, leaves the group as it
		/// was.
		/// </summary>
		private void Audit_SingleSupply( IPrinterManager pman, string path, PrinterAuditData output, PrinterAuditData[] templates )
		{
			try
			{
				List<PrinterAuditData> rows = new List<PrinterAuditData>();
				SnmpVariableWrapper valar = pman.GetFromIp( path + ".1.3.6.1.4.1.0.4.1.0" );
				PrinterAuditData row = new PrinterAuditData( templates[0].GetFields() );
				row[AuditField.ConsumableDescription] = "Ink";
				row[AuditField.ConsumableLevel] = valar.GetIVal();
				row[AuditField.ObjectArrayIndex] = 0;
				rows.Add( row );
				output.AuditData[AuditGroup.Consumable] = rows.ToArray();
			}
			catch ( Exception )
			{
			}
		}

		/// <summary>
		/// Replaces the group with fixed rows whose capacity is -2 and level -3: a ribbon at index
		/// 0, black toner at index 1, and a drum unit at index 2 only when HasOptionalSupply
		/// reports one. A failure while probing for the drum keeps the first two rows.
		/// </summary>
		private void Audit_DefaultSupplies( IPrinterManager pman, string path, int timeout, PrinterAuditData output, PrinterAuditData[] templates )
		{
			try
			{
				List<PrinterAuditData> rows = new List<PrinterAuditData>();

				PrinterAuditData row = new PrinterAuditData( templates[0].GetFields() );
				row[AuditField.ConsumableDescription] = "Ribbon";
				row[AuditField.ConsumableType] = 7;
				row[AuditField.ConsumableMaxCapacity] = -2;
				row[AuditField.ConsumableLevel] = -3;
				row[AuditField.ObjectArrayIndex] = 0;
				rows.Add( row );

				row = new PrinterAuditData( templates[0].GetFields() );
				row[AuditField.ConsumableDescription] = "Black Toner";
				row[AuditField.ConsumableType] = 3;
				row[AuditField.ConsumableMaxCapacity] = -2;
				row[AuditField.ConsumableLevel] = -3;
				row[AuditField.ConsumableColor] = "black";
				row[AuditField.ObjectArrayIndex] = 1;
				rows.Add( row );

				try
				{
					Boolean hasoptional = this.HasOptionalSupply( pman, path, timeout );
					if ( hasoptional )
					{
						row = new PrinterAuditData( templates[0].GetFields() );
						row[AuditField.ConsumableDescription] = "Drum Unit";
						row[AuditField.ConsumableType] = 9;
						row[AuditField.ConsumableMaxCapacity] = -2;
						row[AuditField.ConsumableLevel] = -3;
						row[AuditField.ConsumableColor] = "black";
						row[AuditField.ObjectArrayIndex] = 2;
						rows.Add( row );
					}
				}
				catch ( Exception )
				{
				}

				output.AuditData[AuditGroup.Consumable] = rows.ToArray();
			}
			catch ( Exception )
			{
			}
		}

		/// <summary>
		/// Reports an optional drum when the vendor flag reads exactly "1". Otherwise it fetches
		/// the device's status.html over HTTP with the given timeout and returns true only when the
		/// page mentions both "drum" and "remaining", in any letter case. An empty page gives
		/// false.
		/// </summary>
		private bool HasOptionalSupply( IPrinterManager pman, string path, int timeout )
		{
			Boolean result = false;
			SnmpVariableWrapper valar = null;

			try
			{
				valar = pman.GetFromIp( path + ".1.3.6.1.4.1.0.4.2.0" );
			}
			catch ( Exception )
			{
			}

			if ( valar != null && !String.IsNullOrEmpty( Convert.ToString( valar.GetIVal() ) ) &&
				Convert.ToString( valar.GetIVal() ).Equals( "1" ) )
			{
				return true;
			}

			string page = PrintingUtil.DownloadString( String.Concat( "http://", pman.Address, "/status.html" ), timeout );
			if ( !String.IsNullOrEmpty( page ) )
			{
				page = page.ToLower();
				if ( page.Contains( "drum".ToLower() ) )
				{
					if ( page.Contains( "remaining".ToLower() ) )
						result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Reads one marker's life count and retries with longer timeouts when a read yields
		/// nothing: first the current timeout, then double, then quadruple. The first attempt uses
		/// GetFromIp and the retries use Get. The finally block restores the original timeout. Null
		/// from all three attempts, or an exception in the last one, returns null.
		/// </summary>
		private object GetMarkerValueWithRetry( IPrinterManager pman, string path, int index )
		{
			int timeout = pman.Timeout;
			object value = null;
			string oid = path + String.Format( ".1.3.6.1.2.1.43.10.2.1.4.1.{0}", index );

			try
			{
				try
				{
					try
					{
						value = pman.GetFromIp( oid ).GetIVal();
					}
					catch
					{
					}

					if ( value != null )
						return value;

					pman.Timeout = timeout * 2;
					try
					{
						value = pman.Get( oid ).GetIVal();
					}
					catch
					{
					}

					if ( value != null )
						return value;

					pman.Timeout = timeout * 4;
					value = pman.Get( oid ).GetIVal();
				}
				catch
				{
				}
			}
			finally
			{
				pman.Timeout = timeout;
			}

			return value;
		}

		/// <summary>
		/// Replaces the life count of a single marker whose counter unit is 7 with the number
		/// parsed from a device display string. Devices with several markers or another unit are
		/// left alone, and a -1 parse result changes nothing.
		/// </summary>
		private void Audit_PageCountFromDisplay( IPrinterManager pman, string path, PrinterAuditData[] markers )
		{
			try
			{
				if ( markers.Length != 1 || markers[0][AuditField.MarkerCounterUnit] == null )
					return;

				int unit = (int)markers[0][AuditField.MarkerCounterUnit];
				if ( unit != 7 )
					return;

				int pagecount = this.Audit_GetMachinePagecount( pman, path );
				if ( pagecount >= 0 )
					markers[0][AuditField.MarkerLifeCount] = pagecount;
			}
			catch ( Exception )
			{
			}
		}

		/// <summary>
		/// Takes the first digit run in the display text that is followed by separators and by a
		/// final run of at least two digits, e.g. "Pages 1234 / 56" gives 1234. No match, or a run
		/// that doesn't parse, returns -1; a null reply throws to the caller.
		/// </summary>
		private Int32 Audit_GetMachinePagecount( IPrinterManager ip, String path )
		{
			SnmpVariableWrapper snmpvariablePageCount = ip.GetFromIp( path + ".1.3.6.1.2.1.43.16.5.1.2.1.1" );
			Regex r = new Regex( @"([0-9]+)([^0-9a-zA-Z]+[0-9]{2,})[^0-9a-zA-Z]*$" );
			string tmpstr = PrintingUtil.DecodeOctetString( Convert.ToString( snmpvariablePageCount.GetIVal() ), Encoding );
			Match match = r.Match( tmpstr );
			Int32 machinePageCount;

			if ( match.Success )
			{
				if ( Int32.TryParse( match.Groups["1"].Value, out machinePageCount ) )
					return machinePageCount;
			}

			return -1;
		}
		#endregion

		#region colour detection
		/// <summary>
		/// True when the consumable group exists and at least one row has any value, as
		/// PrintingUtil.HasAnyValue judges it. A null output or a missing group gives false.
		/// </summary>
		private static bool HasPopulatedConsumables( PrinterAuditData output )
		{
			PrinterAuditData[] rows = null;

			if ( output == null )
				return false;

			output.AuditData.TryGetValue( AuditGroup.Consumable, out rows );
			if ( rows == null )
				return false;

			Boolean populated = false;
			foreach ( PrinterAuditData row in rows )
			{
				if ( PrintingUtil.HasAnyValue( row ) )
				{
					populated = true;
					break;
				}
			}

			return populated;
		}

		/// <summary>
		/// Sets the colour of every toner-type row to "Black", overwriting any colour already
		/// there. Rows without a type are left alone.
		/// </summary>
		private static void MarkMonochromeToners( PrinterAuditData output )
		{
			PrinterAuditData[] rows = null;
			if ( output.AuditData.TryGetValue( AuditGroup.Consumable, out rows ) )
			{
				foreach ( PrinterAuditData row in rows )
				{
					if ( row[AuditField.ConsumableType] != null )
					{
						if ( IsToner( row ) )
							row[AuditField.ConsumableColor] = "Black";
					}
				}
			}
		}

		/// <summary>
		/// returns 0 for a monochrome device, 1 for a colour device and -1 when the consumables don't tell.
		/// </summary>
		private static int DetectColorCapability( PrinterAuditData output )
		{
			PrinterAuditData[] rows = null;

			if ( output.AuditData.TryGetValue( AuditGroup.Consumable, out rows ) )
			{
				try
				{
					Boolean color = false;
					Boolean black = false;
					Boolean toner = false;

					// A toner row matching a colour name ends the scan, because any colour toner
					// makes the device colour. Black-only toner rows give 0, and toner rows
					// matching neither leave -1. A type that IsToner can't parse throws, and this
					// method then returns -1.
					foreach ( PrinterAuditData row in rows )
					{
						if ( row[AuditField.ConsumableType] != null )
						{
							if ( IsToner( row ) )
							{
								toner = true;
								if ( IsColor( row ) )
								{
									color = true;
									break;
								}

								if ( IsBlack( row ) )
									black = true;
							}
						}
					}

					if ( toner )
					{
						if ( black && !color )
							return 0;

						if ( color )
							return 1;
					}
				}
				catch
				{
				}
			}

			return -1;
		}

		/// <summary>
		/// Parses the stored type by enum name or number, ignoring case, and counts the toner, ink,
		/// ribbon and wax kinds as toner. An unrecognised name makes Enum.Parse throw
		/// ArgumentException.
		/// </summary>
		private static bool IsToner( PrinterAuditData row )
		{
			ConsumableTypes type = (ConsumableTypes)Enum.Parse( typeof( ConsumableTypes ), Convert.ToString( row[AuditField.ConsumableType] ), true );

			if ( type == ConsumableTypes.toner || type == ConsumableTypes.tonerCartridge || type == ConsumableTypes.ink ||
				type == ConsumableTypes.inkCartridge || type == ConsumableTypes.inkRibbon || type == ConsumableTypes.solidWax ||
				type == ConsumableTypes.ribbonWax )
				return true;

			return false;
		}

		private static bool IsBlack( PrinterAuditData row )
		{
			if ( MatchesColor( row, ISO10180ColorantValues.black.ToString() ) )
				return true;

			return false;
		}

		/// <summary>
		/// Counts red, green, blue, cyan, magenta, yellow, white and the word "color" as colour.
		/// </summary>
		private static bool IsColor( PrinterAuditData row )
		{
			if ( MatchesColor( row, ISO10180ColorantValues.red.ToString() ) ||
				MatchesColor( row, ISO10180ColorantValues.green.ToString() ) ||
				MatchesColor( row, ISO10180ColorantValues.blue.ToString() ) ||
				MatchesColor( row, ISO10180ColorantValues.cyan.ToString() ) ||
				MatchesColor( row, ISO10180ColorantValues.magenta.ToString() ) ||
				MatchesColor( row, ISO10180ColorantValues.yellow.ToString() ) ||
				MatchesColor( row, ISO10180ColorantValues.white.ToString() ) ||
				MatchesColor( row, "color" ) )
				return true;

			return false;
		}

		/// <summary>
		/// Matches when the trimmed, lower-cased colour or description starts with the given name,
		/// e.g. the description "Cyan Toner" matches "cyan" even when no colour is set. The name is
		/// used as given, so it must already be lower case to match.
		/// </summary>
		private static bool MatchesColor( PrinterAuditData row, string color )
		{
			if ( row[AuditField.ConsumableColor] != null &&
				Convert.ToString( row[AuditField.ConsumableColor] ).Trim().ToLower().StartsWith( color ) ||
				row[AuditField.ConsumableDescription] != null &&
				Convert.ToString( row[AuditField.ConsumableDescription] ).Trim().ToLower().StartsWith( color ) )
				return true;

			return false;
		}

		private static void FillMissingColors( PrinterAuditData[] rows )
		{
			foreach ( PrinterAuditData row in rows )
			{
				if ( row[AuditField.ConsumableType] != null )
				{
					if ( IsToner( row ) )
						FillMissingColor( row );
				}
			}
		}

		/// <summary>
		/// Only a row with no colour but with a description gets a colour. It receives the first
		/// colorant name, in Enum.GetNames order, that the lower-cased description starts with,
		/// e.g. "Yellow Toner" gives "yellow".
		/// </summary>
		private static void FillMissingColor( PrinterAuditData row )
		{
			if ( row[AuditField.ConsumableColor] == null )
			{
				if ( row[AuditField.ConsumableDescription] != null )
				{
					foreach ( string name in Enum.GetNames( typeof( ISO10180ColorantValues ) ) )
					{
						if ( Convert.ToString( row[AuditField.ConsumableDescription] ).Trim().ToLower().StartsWith( Convert.ToString( name ) ) )
						{
							row[AuditField.ConsumableColor] = name;
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Asks the device directly with one GET-NEXT on a colorant column. A first value of 1
		/// returns 0 for monochrome, and a value above 1 returns 1 for colour. A non-OK status, a
		/// row outside the column, a non-numeric or lower value, or an exception gives -1.
		/// </summary>
		private static int GetColorCapabilityFromDevice( IPrinterManager pman, string path )
		{
			int colorants = 0;

			try
			{
				List<string> oids = new List<string>();
				oids.Add( ".1.3.6.1.2.1.43.10.2.1.6" );

				foreach ( string oid in oids )
				{
					SnmpErrorStatus errorstatus;
					SnmpVariableWrapper valar = pman.GetNextFromIp( path + oid, out errorstatus );
					if ( errorstatus != SnmpErrorStatus.SNMP_OK )
						break;

					if ( !String.IsNullOrEmpty( Convert.ToString( valar.GetIVal() ) ) )
					{
						if ( valar.GetOid().StartsWith( oid ) )
						{
							if ( Int32.TryParse( Convert.ToString( valar.GetIVal() ), out colorants ) )
							{
								if ( colorants == 1 )
									return 0;

								if ( colorants > 1 )
									return 1;
							}
						}
					}
				}
			}
			catch
			{
			}

			return -1;
		}
		#endregion

		#region alerts
		/// <summary>
		/// Walks each alert column like the consumable walk but starts from the existing rows, so
		/// the n-th value lands on the n-th existing row or on a new row built from the first row's
		/// fields. Alert times are the boot time plus the tick value in hundredths of a second,
		/// e.g. 360000 ticks add one hour. Without a boot time, or with zero ticks, the time stays
		/// empty. Rows whose alert code is "1" are dropped, and the group is removed when nothing
		/// was written.
		/// </summary>
		static void SetDateFromOid( DateTime? nullablepreset, AuditGroup g, AuditField[] outfields, string[] sarr,
			IPrinterManager pmgr, string baseoid, PrinterAuditData target )
		{
			PrinterAuditData[] src = null;
			if ( !target.AuditData.TryGetValue( g, out src ) )
				return;

			List<PrinterAuditData> tgts = new List<PrinterAuditData>( src );
			Boolean modified = false;

			for ( int i = 0; i < outfields.Length; i++ )
			{
				if ( !src[0].ContainsKey( outfields[i] ) )
					continue;

				if ( String.IsNullOrEmpty( sarr[i] ) )
					continue;

				int j = 0;
				string prefix = sarr[i];
				string tmpstr = prefix;
				SnmpVariableWrapper valar = null;

				do
				{
					try
					{
						SnmpErrorStatus errorstatus;
						valar = pmgr.GetNextFromIp( baseoid + tmpstr, out errorstatus );

						if ( valar == null || valar.GetIVal() == null ||
							!Convert.ToString( valar.GetOid() ).StartsWith( prefix ) )
							break;

						tmpstr = Convert.ToString( valar.GetOid() );

						if ( j >= tgts.Count )
							tgts.Add( new PrinterAuditData( src[0].GetFields() ) );

						if ( outfields[i] == AuditField.AlertTime )
						{
							UInt32 ticks = 0;
							if ( UInt32.TryParse( Convert.ToString( valar.GetIVal() ), out ticks ) )
							{
								if ( nullablepreset.HasValue && ticks >= 1 )
								{
									DateTime preset = nullablepreset.Value;
									tgts[j][outfields[i]] = preset.AddSeconds( ticks / 100.0 );
								}
							}
						}
						else if ( outfields[i] == AuditField.AlertDescription )
						{
							// Descriptions are decoded from the raw bytes with the shared encoding
							// rather than from the value's text form.
							string text = Encoding.GetString( valar.GetValue() );
							if ( !String.IsNullOrEmpty( text ) )
								tgts[j][outfields[i]] = PrintingUtil.DecodeOctetString( text, Encoding );
						}
						else
						{
							tgts[j][outfields[i]] = valar.GetIVal();
						}

						if ( tgts[j] != null )
						{
							// A blank alert index is taken from the last OID component, e.g. an
							// OID ending .1.5 gives 5. The alert index column itself has no OID,
							// so it is never walked.
							if ( tgts[j][outfields[Array.IndexOf<AuditField>( outfields, AuditField.AlertIndex )]] == null )
							{
								string oid = Convert.ToString( valar.GetOid() );
								string suffix = oid.Substring( oid.LastIndexOf( '.' ) + 1 );
								int alertindex;
								if ( Int32.TryParse( suffix, out alertindex ) )
									tgts[j][outfields[Array.IndexOf<AuditField>( outfields, AuditField.AlertIndex )]] = alertindex;
							}
						}

						modified = true;
						j++;
					}
					catch ( Exception )
					{
						break;
					}

					if ( valar.GetIVal() == null )
						break;
				}
				while ( Convert.ToString( valar.GetOid() ).StartsWith( prefix ) );
			}

			// Rows are removed only after every column has been walked, so positions stay aligned
			// while the rows are filled.
			List<PrinterAuditData> stomp = new List<PrinterAuditData>();
			foreach ( PrinterAuditData tkvd in tgts )
			{
				if ( tkvd[AuditField.AlertCode] != null )
				{
					if ( Convert.ToString( tkvd[AuditField.AlertCode] ).Trim().Equals( "1" ) )
						stomp.Add( tkvd );
				}
			}

			foreach ( PrinterAuditData tkv in stomp )
				tgts.Remove( tkv );

			if ( modified )
			{
				target.AuditData[g] = tgts.ToArray();
				return;
			}

			target.AuditData.Remove( g );
		}

		/// <summary>
		/// Uses the same one-instance-per-pass loop as Audit_ConsumablesByIndex, over the alert
		/// table. It stops when a pass adds no row or when the new row has no alert value according
		/// to PrintingUtil.HasAnyAlertValue. Alert time has no OID on this path, so no time is
		/// filled.
		/// </summary>
		private void Audit_AlertsByIndex( IPrinterManager pman, string path, PrinterAuditData output, string auditmethod )
		{
			PrinterAuditData[] rows = null;

			try
			{
				int index = 0;
				Boolean more;

				do
				{
					AuditField[] fields = new AuditField[] {
						AuditField.AlertIndex,
						AuditField.AlertSeverity,
						AuditField.AlertTrainingLevel,
						AuditField.AlertGroup,
						AuditField.AlertGroupIndex,
						AuditField.AlertLocation,
						AuditField.AlertCode,
						AuditField.AlertDescription,
						AuditField.AlertTime
					};

					String[] oids = new String[] {
						String.Empty,
						".1.3.6.1.2.1.43.18.1.1.2.1",
						".1.3.6.1.2.1.43.18.1.1.3.1",
						".1.3.6.1.2.1.43.18.1.1.4.1",
						".1.3.6.1.2.1.43.18.1.1.5.1",
						".1.3.6.1.2.1.43.18.1.1.6.1",
						".1.3.6.1.2.1.43.18.1.1.7.1",
						".1.3.6.1.2.1.43.18.1.1.8.1",
						String.Empty
					};

					SetIndexedArrayValues( AuditGroup.Alert, fields, oids, pman, path, output, auditmethod,
						index, index + 1, AuditField.AlertIndex );

					if ( !output.AuditData.TryGetValue( AuditGroup.Alert, out rows ) || rows.Length != index + 1 )
						break;

					int current = index;
					index = current + 1;
					more = PrintingUtil.HasAnyAlertValue( rows[current] );
				}
				while ( more );
			}
			catch ( Exception )
			{
			}
		}
		#endregion

		#region misc fields
		/// <summary>
		/// Walks the duplex column until a value of "3" or "4" sets Duplex to true; rows with other
		/// values leave it false. The field is written only when at least one row was read and no
		/// exception occurred, so an empty or failing walk leaves it unset.
		/// </summary>
		private static void Audit_Duplex( IPrinterManager pman, string path, PrinterAuditData output )
		{
			string tableoid = ".1.3.6.1.2.1.43.13.4.1.9";
			SnmpErrorStatus errorstatus;
			SnmpVariableWrapper valar = null;
			string query = tableoid;
			Boolean duplex = false;
			Boolean found = false;

			do
			{
				try
				{
					valar = pman.GetNextFromIp( path + query, out errorstatus );

					if ( valar == null || valar.GetIVal() == null ||
						!Convert.ToString( valar.GetOid() ).StartsWith( tableoid ) )
						break;

					found = true;
					string value = Convert.ToString( valar.GetIVal() );
					if ( value.Equals( "3" ) || value.Equals( "4" ) )
					{
						duplex = true;
						break;
					}

					query = Convert.ToString( valar.GetOid() );
				}
				catch ( Exception )
				{
					found = false;
					break;
				}

				if ( valar.GetIVal() == null )
					break;
			}
			while ( Convert.ToString( valar.GetOid() ).StartsWith( tableoid ) );

			if ( found )
				output[AuditField.Duplex] = duplex;
		}

		/// <summary>
		/// The field's entry in auditoids holds one or more table OIDs separated by ';'. Each table
		/// is walked in turn, and the first one that returns any values sets the field to those
		/// values joined by ", ", e.g. "Room 1" and "Floor 2" give "Room 1, Floor 2". Later tables
		/// are not queried. A null entry leaves the field untouched.
		/// </summary>
		private static void Audit_WalkJoined( IPrinterManager pman, string path, PrinterAuditData output, string[] auditoids, AuditField field )
		{
			int fieldindex = PrintingUtil.GetFieldIndex( field );
			string oidlist = auditoids[fieldindex];

			if ( oidlist == null )
				return;

			foreach ( string tableoid in oidlist.Split( new string[] { ";" }, StringSplitOptions.None ) )
			{
				List<string> values = new List<string>();

				try
				{
					string query = tableoid;
					SnmpVariableWrapper valar = null;

					do
					{
						try
						{
							SnmpErrorStatus errorstatus;
							valar = pman.GetNextFromIp( path + query, out errorstatus );

							if ( valar == null || valar.GetIVal() == null ||
								!Convert.ToString( valar.GetOid() ).StartsWith( tableoid ) )
								break;

							values.Add( Convert.ToString( valar.GetIVal() ) );
							query = Convert.ToString( valar.GetOid() );
						}
						catch ( Exception )
						{
							break;
						}

						if ( valar.GetIVal() == null )
							break;
					}
					while ( Convert.ToString( valar.GetOid() ).StartsWith( tableoid ) );
				}
				catch
				{
				}

				if ( values != null && values.Count > 0 )
				{
					output[field] = String.Join( ", ", values.ToArray() );
					break;
				}
			}
		}
		#endregion

		#region ExecuteAudit
		void IPrinterAuditor.ExecuteAudit( IPrinterManager pman, string oidbase, PrinterAuditData output, int timeout,
			string auditmethod, string[] auditoids, Dictionary<PrinterManager.RuntimeDataType, byte[]> runtimedata )
		{
			PrinterAuditData[] cData = null;
			PrinterAuditData[] groupData = null;

			// Must come first, because the description, alert and page-count decoding read this
			// shared field.
			Encoding = pman.Encoding;

			Boolean created = false;

			// When colour is requested but no consumable group exists, a template group is added
			// so the consumable readers have a field set to fill. created marks that group for
			// removal at the end and keeps MarkMonochromeToners away from it.
			if ( output.ContainsKey( AuditField.Color ) )
			{
				if ( !output.AuditData.TryGetValue( AuditGroup.Consumable, out cData ) )
				{
					created = true;
					output.AuditData.Add( AuditGroup.Consumable, new PrinterAuditData[] {
						new PrinterAuditData( new AuditField[] {
							AuditField.ConsumableType,
							AuditField.ConsumableDescription,
							AuditField.ConsumableColor,
							AuditField.ConsumableColorantIndex,
							AuditField.ConsumableLevel,
							AuditField.ConsumableMaxCapacity,
							AuditField.ObjectArrayIndex
						} )
					} );
				}
			}

			if ( output.ContainsKey( AuditField.HostName ) )
			{
				// The loopback address is named without a DNS query. Otherwise a reverse lookup
				// fills the host name, and a lookup failure leaves the field as it was.
				if ( Convert.ToString( pman.Address ).Equals( "127.0.0.1" ) )
					output[AuditField.HostName] = "localhost";
				else
				{
					try
					{
						output[AuditField.HostName] = Dns.GetHostEntry( Convert.ToString( pman.Address ) ).HostName;
					}
					catch
					{
					}
				}
			}

			if ( output.ContainsKey( AuditField.MacAddress ) )
			{
				Audit_MacAddress( pman, oidbase, output );
			}

			if ( output.ContainsKey( AuditField.Location ) )
			{
				Audit_WalkJoined( pman, oidbase, output, auditoids, AuditField.Location );
			}

			if ( output.ContainsKey( AuditField.Contact ) )
			{
				Audit_WalkJoined( pman, oidbase, output, auditoids, AuditField.Contact );
			}

			// {Serial #}
			if ( output.ContainsKey( AuditField.SerialNumber ) )
			{
				// A serial number that is already present is kept. For '1' paths the value is a
				// hex string, which is decoded to text with NUL characters removed.
				if ( output[AuditField.SerialNumber] == null )
				{
					try
					{
						Object val = pman.Get( oidbase + ".1.3.6.1.2.1.43.5.1.1.17.1" ).GetIVal();
						if ( val != null )
						{
							if ( oidbase.StartsWith( "1" ) )
							{
								string form = Convert.ToString( val );
								val = PrintingUtil.DecodeHexString( form ).Replace( "\0", "" );
							}

							output[AuditField.SerialNumber] = val;
						}
					}
					catch
					{
					}
				}
			}

			if ( output.ContainsKey( AuditField.Description ) )
			{
				try
				{
					List<string> parts = new List<string>();
					// Reads instances 0, 1, 2 and so on of the description column until the first
					// non-OK status or exception. Each part gets a trailing space and the parts
					// are then joined with a space, e.g. "A" and "B" give "A  B ".
					string valstr = oidbase + ".1.3.6.1.2.1.1.1.";
					int instance = 0;

					while ( true )
					{
						SnmpErrorStatus ersw = SnmpErrorStatus.SNMP_GENERR;
						SnmpVariableWrapper valar = null;

						try
						{
							valar = pman.GetFromIp( valstr + instance, out ersw );
						}
						catch ( Exception )
						{
							break;
						}

						if ( ersw != SnmpErrorStatus.SNMP_OK )
							break;

						string ts = Encoding.GetString( valar.GetValue() );
						if ( !String.IsNullOrEmpty( ts ) )
							ts = PrintingUtil.DecodeOctetString( ts, Encoding );

						parts.Add( ts + " " );

						instance++;
					}

					if ( parts.Count > 0 )
						output[AuditField.Description] = String.Join( " ", parts.ToArray() );
				}
				catch ( Exception )
				{
				}
			}

			if ( output.ContainsKey( AuditField.AssetTag ) )
			{
				// As with the serial number, an asset tag that is already present is not queried
				// again.
				if ( output[AuditField.AssetTag] == null )
				{
					try
					{
						output[AuditField.AssetTag] =
							pman.GetFromIp( oidbase + ".1.3.6.1.2.1.43.5.1.1.16.1" ).GetIVal();
					}
					catch
					{
					}
				}
			}

			if ( output.ContainsKey( AuditField.Status ) )
			{
				try
				{
					output[AuditField.Status] = pman.GetFromIp( oidbase + ".1.3.6.1.2.1.25.3.5.1.1.1" ).GetIVal();
				}
				catch
				{
				}
			}

			if ( output.ContainsKey( AuditField.HardwareAddress ) )
			{
				try
				{
					// Reads the first interface's hardware address, reorders it by make and model,
					// and stores it dash-separated, e.g. bytes 0A 0B 0C become "0A-0B-0C". Any
					// failure leaves the field unset.
					SnmpVariableWrapper valar = pman.GetFromIp( oidbase + ".1.3.6.1.2.1.2.2.1.6.1" );
					byte[] bytes = new byte[valar.GetValue().Length];
					valar.GetValue().CopyTo( bytes, 0 );
					byte[] ordered = this.OrderBytesForModel( output, bytes );
					output[AuditField.HardwareAddress] = BitConverter.ToString( ordered );
				}
				catch ( Exception )
				{
				}
			}

			// '#' paths read the consumable table one instance at a time. Other paths try the
			// sources selected by the audit method, in order, and each of them can replace the
			// group. The standard table walk and the accessory probes run only when no row holds a
			// value yet. A group with no populated row is removed at the end in both cases.
			if ( output.AuditData.TryGetValue( AuditGroup.Consumable, out groupData ) )
			{
				if ( oidbase.Contains( "#" ) )
				{
					this.Audit_ConsumablesByIndex( pman, oidbase, output, auditmethod );
				}
				else
				{
					if ( PrintingUtil.UsesSupplyBlob( auditmethod, output ) )
						this.Audit_ParseSupplyBlob( pman, oidbase, output, groupData[0].GetFields() );

					if ( auditmethod.Contains( "singlesupply" ) || auditmethod.Contains( "inkonly" ) )
						this.Audit_SingleSupply( pman, oidbase, output, groupData );

					if ( auditmethod.Contains( "vendorsupply" ) )
						this.Audit_VendorConsumables( pman, oidbase, output );

					if ( PrintingUtil.UsesDefaultSupplies( auditmethod ) )
						this.Audit_DefaultSupplies( pman, oidbase, timeout, output, groupData );

					if ( !HasPopulatedConsumables( output ) )
					{
						AuditField[] targfields = new AuditField[] {
							AuditField.ConsumableType,
							AuditField.ConsumableDescription,
							AuditField.ConsumableColorantIndex,
							AuditField.ConsumableMaxCapacity,
							AuditField.ConsumableLevel,
							AuditField.ConsumableColor
						};

						String[] targidxs = new String[] {
							".1.3.6.1.2.1.43.11.1.1.5.1",
							".1.3.6.1.2.1.43.11.1.1.6.1",
							".1.3.6.1.2.1.43.11.1.1.3.1",
							".1.3.6.1.2.1.43.11.1.1.8.1",
							".1.3.6.1.2.1.43.11.1.1.9.1",
							String.Empty
						};

						// The group is replaced only when the walk returned rows. Otherwise the
						// earlier rows stay, even empty ones, and the accessory probes use them as
						// templates and append to them.
						PrinterAuditData[] tgts = this.Audit_SkewFieldDataWithOidQueries( targfields, targidxs, pman, oidbase, output );
						if ( tgts != null )
							output.AuditData[AuditGroup.Consumable] = tgts;

						if ( auditmethod.Contains( "accessories" ) || auditmethod.Contains( "drumunits" ) )
							this.Audit_Accessories( pman, oidbase, output );
					}
				}

				if ( !HasPopulatedConsumables( output ) )
					output.AuditData.Remove( AuditGroup.Consumable );
			}

			if ( output.AuditData.TryGetValue( AuditGroup.Consumable, out groupData ) )
			{
				foreach ( PrinterAuditData row in groupData )
				{
					// The loop stops at the first row that lacks a colorant index field; later
					// rows then get colours only from description matching.
					if ( !row.ContainsKey( AuditField.ConsumableColorantIndex ) )
						break;

					// Runs for every row. A row without a positive colorant index keeps its
					// colour; Convert.ToInt32 turns null into 0. FillMissingColors then derives
					// the colour from the description.
					object colorant = null;
					try
					{
						int colorantindex = Convert.ToInt32( row[AuditField.ConsumableColorantIndex] );
						if ( colorantindex > 0 )
						{
							try
							{
								colorant = pman.GetFromIp( oidbase + String.Format( ".1.3.6.1.2.1.43.12.1.1.4.1.{0}", colorantindex ) ).GetIVal();
							}
							catch
							{
								// A failed lookup clears any colour the row already had.
								row[AuditField.ConsumableColor] = null;
							}
						}

						if ( colorant != null )
							row[AuditField.ConsumableColor] = colorant;
					}
					catch
					{
					}
				}

				// Runs after the colorant lookups, so only toner rows still without a colour get
				// one derived from their descriptions.
				FillMissingColors( groupData );
			}

			if ( output.AuditData.TryGetValue( AuditGroup.Marker, out groupData ) )
			{
				// Marker counts are read only for audit methods starting with "standard". An
				// exception anywhere in this step ends it for all remaining markers.
				if ( auditmethod.StartsWith( "standard" ) )
				{
					try
					{
						this.Audit_PageCountFromDisplay( pman, oidbase, groupData );

						if ( output.ContainsKey( AuditField.Manufacturer ) )
						{
							if ( output.ContainsKey( AuditField.Model ) )
							{
								// For a "vendor" manufacturer whose model text equals one of the
								// PrintServerRange strings, every marker's counter unit is set to
								// 7. This happens after Audit_PageCountFromDisplay has already
								// read the unit.
								if ( String.Equals( output[AuditField.Manufacturer] as string, "vendor" ) )
								{
									string model = output[AuditField.Model] as string;
									foreach ( string listed in PrintServerRange )
									{
										if ( String.Equals( model, listed ) )
										{
											foreach ( PrinterAuditData marker in groupData )
											{
												if ( !marker.ContainsKey( AuditField.MarkerCounterUnit ) )
													break;

												marker[AuditField.MarkerCounterUnit] = 7;
											}
											break;
										}
									}
								}
							}
						}

						// markerindex is incremented before each call, so the first marker reads
						// instance 1. The loop stops at the first marker without a life-count
						// field, and a null reading keeps the existing count.
						int markerindex = 0;
						foreach ( PrinterAuditData marker in groupData )
						{
							if ( !marker.ContainsKey( AuditField.MarkerLifeCount ) )
								break;

							object lifecount = this.GetMarkerValueWithRetry( pman, oidbase, markerindex = markerindex + 1 );
							if ( lifecount != null )
							{
								// On '1' paths the count arrives as a hex string and is stored
								// decoded.
								if ( oidbase.StartsWith( "1" ) )
								{
									string hex = Convert.ToString( lifecount );
									lifecount = PrintingUtil.DecodeHexString( hex );
								}

								marker[AuditField.MarkerLifeCount] = lifecount;
							}
						}
					}
					catch
					{
					}
				}
			}

			// Trays are probed only when the audit method mentions "trays". The loop stops at the
			// first tray that lacks the index field or the input-type field.
			if ( output.AuditData.TryGetValue( AuditGroup.InputTray, out groupData ) && auditmethod.Contains( "trays" ) )
			{
				int trayindex = 0;
				try
				{
					foreach ( PrinterAuditData tray in groupData )
					{
						if ( !tray.ContainsKey( AuditField.ObjectArrayIndex ) )
							break;

						if ( !tray.ContainsKey( AuditField.InputType ) )
							break;

						int traytype = (int)tray[AuditField.InputType];
						trayindex = trayindex + 1;
						if ( traytype == 4 )
						{
							try
							{
								// trayindex advances for every tray, so the instance is the
								// tray's position. Example: types 3, 4, 4 read instances 2 and 3.
								tray[AuditField.InputCurrentLevel] = pman.GetFromIp( oidbase +
									String.Format( ".1.3.6.1.2.1.43.8.2.1.10.1.{0}", trayindex ) ).GetIVal();

								// A non-negative level is also taken as the tray's capacity, and a
								// blank unit defaults to 8.
								if ( tray[AuditField.InputCurrentLevel] != null && (int)tray[AuditField.InputCurrentLevel] >= 0 )
								{
									tray[AuditField.InputMaxCapacity] = tray[AuditField.InputCurrentLevel];
									if ( tray[AuditField.InputUnit] == null )
										tray[AuditField.InputUnit] = 8;
								}
							}
							catch
							{
							}
						}
					}
				}
				catch
				{
				}
			}

			// The counts and the boot time are read before the alert rows because SetDateFromOid
			// converts alert ticks into times relative to the boot time.
			if ( output.AuditData.TryGetValue( AuditGroup.Alert, out groupData ) )
			{
				if ( output.ContainsKey( AuditField.AlertCriticalEvents ) )
				{
					try
					{
						output[AuditField.AlertCriticalEvents] = pman.GetFromIp( oidbase + ".1.3.6.1.2.1.43.18.2.1.1.1" ).GetIVal();
					}
					catch
					{
					}
				}

				if ( output.ContainsKey( AuditField.AlertAllEvents ) )
				{
					try
					{
						output[AuditField.AlertAllEvents] = pman.GetFromIp( oidbase + ".1.3.6.1.2.1.43.18.2.1.2.1" ).GetIVal();
					}
					catch
					{
					}
				}

				DateTime? nullablepreset = null;
				if ( output.ContainsKey( AuditField.BootTime ) )
				{
					try
					{
						int uptime = 0;
						// Boot time is the current local time minus the uptime in hundredths of a
						// second, e.g. 8640000 gives 86400 seconds, one day earlier. A failed read
						// leaves nullablepreset null, so alert times stay empty.
						if ( Int32.TryParse( Convert.ToString( pman.GetFromIp( oidbase + ".1.3.6.1.2.1.1.3.0" ).GetIVal() ), out uptime ) )
						{
							DateTime now = DateTime.Now;
							output[AuditField.BootTime] = now.AddSeconds( 0.0 - uptime / 100.0 );
							nullablepreset = new DateTime?( (DateTime)output[AuditField.BootTime] );
						}
					}
					catch
					{
						nullablepreset = null;
					}
				}

				if ( oidbase.Contains( "#" ) )
				{
					this.Audit_AlertsByIndex( pman, oidbase, output, auditmethod );
				}
				else
				{
					AuditField[] alertfields = new AuditField[] {
						AuditField.AlertIndex,
						AuditField.AlertSeverity,
						AuditField.AlertTrainingLevel,
						AuditField.AlertGroup,
						AuditField.AlertGroupIndex,
						AuditField.AlertLocation,
						AuditField.AlertCode,
						AuditField.AlertDescription,
						AuditField.AlertTime
					};

					// Aligned with alertfields. The index has no OID because SetDateFromOid takes
					// it from each OID suffix, and the last entry supplies the ticks for the alert
					// time.
					String[] alertoids = new String[] {
						String.Empty,
						".1.3.6.1.2.1.43.18.1.1.2.1",
						".1.3.6.1.2.1.43.18.1.1.3.1",
						".1.3.6.1.2.1.43.18.1.1.4.1",
						".1.3.6.1.2.1.43.18.1.1.5.1",
						".1.3.6.1.2.1.43.18.1.1.6.1",
						".1.3.6.1.2.1.43.18.1.1.7.1",
						".1.3.6.1.2.1.43.18.1.1.8.1",
						".1.3.6.1.2.1.43.18.1.1.9.1"
					};

					SetDateFromOid( nullablepreset, AuditGroup.Alert, alertfields, alertoids, pman, oidbase, output );
				}
			}

			// Consumable colours decide first; the device's colorant count is queried only when
			// they are inconclusive.
			int colorcapability = DetectColorCapability( output );
			if ( colorcapability == -1 )
				colorcapability = GetColorCapabilityFromDevice( pman, oidbase );

			if ( output.ContainsKey( AuditField.Color ) )
			{
				// An existing Color value is kept. Capability 0 stores false and 1 stores true.
				if ( output[AuditField.Color] == null && colorcapability != -1 )
				{
					if ( colorcapability == 0 )
						output[AuditField.Color] = false;
					else
						output[AuditField.Color] = true;
				}
			}

			// Monochrome marking is skipped for the temporary template group, which is removed
			// below.
			if ( !created && colorcapability == 0 )
				MarkMonochromeToners( output );

			// Duplex is walked only when it is requested and not already known.
			if ( output.ContainsKey( AuditField.Duplex ) && output[AuditField.Duplex] == null )
				Audit_Duplex( pman, oidbase, output );

			// Removes the template group added at the start; any Color value already derived from
			// it stays.
			if ( created )
				output.AuditData.Remove( AuditGroup.Consumable );
		}
		#endregion
	}
}
