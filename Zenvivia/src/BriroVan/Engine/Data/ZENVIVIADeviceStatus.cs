using System;
using System.Text;
using System.Xml.Serialization;
using Zenvivia.Printing;

namespace BriroVan.Engine.Data
{
	[Serializable()]
	public class ZENVIVIADeviceStatus
	{
		public string ConsoleMessage;
		public int PrinterErrorStates;
		public int PrinterStatus;
		public int AlertAllEvents;
		public int AlertCriticalEvents;
		public DateTime AlertSysUpTime;

		public DateTime Date = DateTime.Now;

		public ZENVIVIADeviceStatus() { }

		/// <summary>
		/// Derived from PrinterErrorStates on each read, so it is left out of XML to avoid storing
		/// the value twice.
		/// </summary>
		[XmlIgnore()]
		public PrinterErrorStates PrinterErrorsDecoded
		{
			get { return (PrinterErrorStates)PrinterErrorStates; }
		}

		/// <summary>
		/// Parse the complex status audit info
		/// </summary>
		internal bool Parse(PrinterAuditData rfc, DateTime scansForDate)
		{
			// The scan date replaces the creation time set by the field initialiser.
			Date = scansForDate;
			ZENVIVIAAuditData.PopulateZENVIVIAAuditDataProperties(this, rfc);

			//The printer status is good, doesn't include paper jams, etc
			if (rfc.ContainsKey((int)AuditField.PrinterStatus))
			{
				if(rfc[AuditField.PrinterStatus] != null)
				{
					string hex = rfc.AsString(AuditField.PrinterErrors);

					if (!String.IsNullOrEmpty(hex))
					{
						//This number is a bit mask of the printer errors on the network
						PrinterErrorStates = GetErrorStateMask(rfc.AsString(AuditField.PrinterErrors));
					}
				}
			}

			// A record where every status field is still at its default counts as empty, and false
			// tells the caller there is nothing to keep.
			if (PrinterErrorStates == 0 && PrinterStatus == 0 && AlertAllEvents == 0 && AlertCriticalEvents == 0
				&& AlertSysUpTime == DateTime.MinValue && String.IsNullOrEmpty(ConsoleMessage))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Character i of the bit string adds 2^i, so the first character is the lowest bit. For
		/// example, "101" gives 1 + 4 = 5.
		/// </summary>
		static int GetErrorStateMask(string hex)
		{
			int result = 0;

			//We want to get the number of bits in the bitmask, with it encoded as LSB representing the 
			//printer status, and MSB representing individual status
			string bits = HexToAuditString(hex);

			for (int i = 0; i < bits.Length; i++)
			{
				//Count the bit
				if (bits[i] == '1')
				{
					result += (int)Math.Pow(2, i);
				}
			}

			return result;
		}

		static string HexToAuditString(string hex)
		{
			string result = String.Empty;
			byte[] bytes = Encoding.ASCII.GetBytes(hex);

			//Handle possible endianess
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes);
			}

			foreach (var b in bytes)
			{
				//Format as a binary string
				var binary = Convert.ToString(Convert.ToByte(((char)b).ToString(), 16), 2);

				//Fill it out so it is is 4 columns, use leading zeros, left to right
				binary = binary.PadLeft(4, '0');

				result = result + binary;
			}

			//the bitmask is 16 bits in length, if there is MORE than 16 bits on, it's a bad bit mask 
			if (result.Length > 16)
			{
				result = result.Substring(0, 16);
			}

			return result;
		}
	}
}
