using System;
using System.Xml.Serialization;
using Zenvivia.Printing;

namespace BriroVan.Engine.Data
{
	[Serializable()]
	public class ZENVIVIASupply
	{
		public ConsumableTypes ConsumableType;
		public string ConsumableName;
		public int ConsumableMaxCapacity;
		
		public int ConsumableLevel;
		public string ConsumableColorant;
		public string ConsumableSerialNumber;

		public DateTime Date = DateTime.Now;

		public int ConsumableIndex = 0;
		/// <summary>
		/// -1 means no percentage is available. A level is only worked out below while it still
		/// holds -1.
		/// </summary>
		public double ConsumableLevelPercentage = -1;

		public ZENVIVIASupply() { }

		/// <summary>
		/// Parse the complex status audit info
		/// </summary>
		internal void Parse(PrinterAuditData rfc, DateTime scansForDate)
		{
			Date = scansForDate;
			ZENVIVIAAuditData.PopulateZENVIVIAAuditDataProperties(this, rfc);

			// A missing key, a null value, or a value the enum does not define all end as Unknown.
			if(rfc.ContainsKey((int)AuditField.ConsumableType))
			{
				if (rfc[AuditField.ConsumableType] != null)
				{
					if(!Enum.IsDefined(typeof(ConsumableTypes), rfc[AuditField.ConsumableType]))
					{
						ConsumableType =  ConsumableTypes.Unknown;
					}
					else
					{
						ConsumableType = (ConsumableTypes)rfc[AuditField.ConsumableType];
					}
				}
				else
				{
					ConsumableType = ConsumableTypes.Unknown;
				}
			}
			else
			{
				ConsumableType = ConsumableTypes.Unknown;
			}

			//If the level percentage is -1, we want to check for exception
			if (ConsumableLevelPercentage == -1 && ConsumableLevel >= 0)
			{
				//The max capacity gives a proper percentage
				if (ConsumableMaxCapacity > 0)
				{
					// For example, level 250 with max capacity 500 gives 50.0.
					ConsumableLevelPercentage = (ConsumableLevel * 100.0) / ConsumableMaxCapacity;

					//Toner can report WAY over 100% (>500%)
					if (ConsumableLevelPercentage < 0.0 || ConsumableLevelPercentage > 1000.0)
					{
						//If we report any value outside of range, then we will set to -1  (sentinel value for N/A)
						ConsumableLevelPercentage = -1;
					}
				}
				else if (ConsumableLevel == 0)
				{
					//If the level is zero, we have all we need already: 0%
					ConsumableLevelPercentage = 0;
				}
			}
		}
	}
}
