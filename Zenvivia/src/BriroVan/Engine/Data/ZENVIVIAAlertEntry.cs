/*
 * Holds one device alert taken from printer audit data. Parse fills it from a PrinterAuditData
 * lookup keyed by AuditField: it stamps Date with the scan date and maps severity, training level,
 * group and code onto their enums, with Unknown as the fallback. It copies index, group index,
 * location, description and time only when they are present and non-null.
 */
using System;
using System.Xml.Serialization;
using Zenvivia.Printing;

namespace BriroVan.Engine.Data
{
	[Serializable()]
	public class ZENVIVIAAlertEntry
	{
		public DateTime AlertTime;
		public int AlertIndex;
		public DeviceAlertSeverityLevels AlertSeverityLevel; 
		public DeviceAlertTrainingLevels AlertTrainingLevel;
		public DeviceAlertGroups AlertGroup;
		public int AlertGroupIndex;
		public int AlertLocation;	//NOT SUPPORTED
		public DeviceAlertCodes AlertCode;
		public string AlertDescription;	//NOT SUPPORTED?

		/// <summary>
		/// Set when the entry is constructed; Parse overwrites it with the scan date it is given.
		/// </summary>
		public DateTime Date = DateTime.Now;

		public ZENVIVIAAlertEntry() { }

		/// <summary>
		/// Parse the complex status audit info
		/// </summary>
		internal void Parse(PrinterAuditData rfc, DateTime scansForDate)
		{
			Date = scansForDate;

			#region UNSUPPORTED BY ALL DEVICES, for now

			//Determine the severity level
			if(rfc.ContainsKey((int)AuditField.DeviceAlertSeverityLevel))
			{
				if(rfc[AuditField.DeviceAlertSeverityLevel] != null)
				{
					// Enum.IsDefined guards the cast, so a raw value the enum does not list
					// becomes Unknown instead of an unnamed enum value. Missing and null keys also
					// give Unknown, so every Parse call resets all four enum fields.
					if (Enum.IsDefined(typeof(DeviceAlertSeverityLevels), rfc[AuditField.DeviceAlertSeverityLevel]))
					{
						AlertSeverityLevel = (DeviceAlertSeverityLevels)rfc[AuditField.DeviceAlertSeverityLevel];
					}
					else
					{
						AlertSeverityLevel = DeviceAlertSeverityLevels.Unknown;
					}
				}
				else
				{
					AlertSeverityLevel = DeviceAlertSeverityLevels.Unknown;
				}
			}
			else
			{
				AlertSeverityLevel = DeviceAlertSeverityLevels.Unknown;
			}

			//determine the training level
			if(rfc.ContainsKey((int)AuditField.DeviceAlertTrainingLevel))
			{
				if (rfc[AuditField.DeviceAlertTrainingLevel] != null)
				{
					if (Enum.IsDefined(typeof(DeviceAlertTrainingLevels), rfc[AuditField.DeviceAlertTrainingLevel]))
					{
						AlertTrainingLevel = (DeviceAlertTrainingLevels)rfc[AuditField.DeviceAlertTrainingLevel];
					}
					else
					{
						AlertTrainingLevel = DeviceAlertTrainingLevels.Unknown;
					}
				}
				else
				{
					AlertTrainingLevel = DeviceAlertTrainingLevels.Unknown;
				}
			}
			else
			{
				AlertTrainingLevel = DeviceAlertTrainingLevels.Unknown;
			}

			//Determine the alert group
			if (rfc.ContainsKey((int)AuditField.DeviceAlertGroup) && rfc[AuditField.DeviceAlertGroup] != null)
			{
				if (Enum.IsDefined(typeof(DeviceAlertGroups), rfc[AuditField.DeviceAlertGroup]))
				{
					AlertGroup = (DeviceAlertGroups)rfc[AuditField.DeviceAlertGroup];
				}
				else
				{
					AlertGroup = DeviceAlertGroups.Unknown;
				}
			}
			else
			{
				AlertGroup = DeviceAlertGroups.Unknown;
			}

			//Determine the alert code
			if (rfc.ContainsKey((int)AuditField.DeviceAlertCode))
			{
				if (rfc[AuditField.DeviceAlertCode] != null)
				{
					if (Enum.IsDefined(typeof(DeviceAlertCodes), rfc[AuditField.DeviceAlertCode]))
					{
						AlertCode = (DeviceAlertCodes)rfc[AuditField.DeviceAlertCode];
					}
					else
					{
						AlertCode = DeviceAlertCodes.Unknown;
					}
				}
				else
				{
					AlertCode = DeviceAlertCodes.Unknown;
				}
			}
			else
			{
				AlertCode = DeviceAlertCodes.Unknown;
			}

			//Note the index
			if(rfc.ContainsKey((int)AuditField.DeviceAlertIndex))
			{
				if (rfc[AuditField.DeviceAlertIndex] != null)
				{
					AlertIndex = (int)rfc[AuditField.DeviceAlertIndex];
				}
			}

			//Note the group index
			if (rfc.ContainsKey((int)AuditField.DeviceAlertGroupIndex) && rfc[AuditField.DeviceAlertGroupIndex] != null)
			{
				AlertGroupIndex = (int)rfc[AuditField.DeviceAlertGroupIndex];
			}
			
			//Note the location
			if (rfc.ContainsKey((int)AuditField.DeviceAlertLocation))
			{
				if (rfc[AuditField.DeviceAlertLocation] != null)
				{
					AlertLocation = (int)rfc[AuditField.DeviceAlertLocation];
				}
			}

			//Look for the description, empty if not there
			if (rfc.ContainsKey((int)AuditField.DeviceAlertDescription) && rfc[AuditField.DeviceAlertDescription] != null)
			{
				AlertDescription = rfc.AsString(AuditField.DeviceAlertDescription);
			}

			//Note the time
			if (rfc.ContainsKey((int)AuditField.DeviceAlertTime))
			{
				// A DateTime.MinValue time is treated as not reported, so AlertTime keeps its
				// prior value, which is itself MinValue on a new entry.
				if (rfc[AuditField.DeviceAlertTime] != null && (DateTime)rfc[AuditField.DeviceAlertTime] != DateTime.MinValue)
				{
					AlertTime = (DateTime)rfc[AuditField.DeviceAlertTime];
				}
			}

			#endregion
		}
	}
}
