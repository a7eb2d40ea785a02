/*
 * Serializable record of one tracked cartridge's capacities, levels, page-count baseline, rate,
 * phase and removal mark, all exposed as plain get/set properties. Reflection-based helpers
 * flatten the public properties to comma-separated text. The processor creates it, updates it on
 * each poll and keeps it in a dictionary keyed by its unique id.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;

namespace Zenvivia.Printing.PrinterProcessors.StuffedCartridges
{
	/// <summary>
	/// Holds information on each cartridge we want to track.
	/// </summary>
	[Serializable()]
	public class StuffedCartridge
	{
		private string uniqueId;
		private int consumableLevel;
		private int maxCapacity;
		private int sccMaxCapacity;
		private double initialLevelPercentage = 0.0;
		private double levelPercentage = 0.0;
		/// <summary>
		/// Starting at 1.00 means the first calibration pass re-baselines unless its computed SCC
		/// level is exactly 1.00.
		/// </summary>
		private double initialSccLevelPercentage = 1.00;
		private double sccLevelPercentage = 1.00;
		private int initialPageCountTotal;
		private int pageCountTotal = 0;
		/// <summary>
		/// Per-page change in SCC level; zero until it is set when calibration ends.
		/// </summary>
		private double rate;
		private int phase;
		/// <summary>
		/// Set after one estimate below InitialLevelPercentage; a second consecutive one removes
		/// the record, and any other estimate clears it.
		/// </summary>
		private bool isRemovable;

		/// <summary>
		/// The public parameterless constructor lets serializers such as XmlSerializer create an
		/// instance before setting properties.
		/// </summary>
		public StuffedCartridge()
		{
		}

		public string UniqueId
		{
			get
			{
				return uniqueId;
			}
			set
			{
				uniqueId = value;
			}
		}

		public int ConsumableLevel
		{
			get
			{
				return consumableLevel;
			}
			set
			{
				consumableLevel = value;
			}
		}

		public int MaxCapacity
		{
			get
			{
				return maxCapacity;
			}
			set
			{
				maxCapacity = value;
			}
		}

		public int SccMaxCapacity
		{
			get
			{
				return sccMaxCapacity;
			}
			set
			{
				sccMaxCapacity = value;
			}
		}

		public double InitialLevelPercentage
		{
			get
			{
				return initialLevelPercentage;
			}
			set
			{
				initialLevelPercentage = value;
			}
		}

		public double LevelPercentage
		{
			get
			{
				return levelPercentage;
			}
			set
			{
				levelPercentage = value;
			}
		}

		public double InitialSccLevelPercentage
		{
			get
			{
				return initialSccLevelPercentage;
			}
			set
			{
				initialSccLevelPercentage = value;
			}
		}

		public double SccLevelPercentage
		{
			get
			{
				return sccLevelPercentage;
			}
			set
			{
				sccLevelPercentage = value;
			}
		}

		public int InitialPageCountTotal
		{
			get
			{
				return initialPageCountTotal;
			}
			set
			{
				initialPageCountTotal = value;
			}
		}

		public int PageCountTotal
		{
			get
			{
				return pageCountTotal;
			}
			set
			{
				pageCountTotal = value;
			}
		}

		public double Rate
		{
			get
			{
				return rate;
			}
			set
			{
				rate = value;
			}
		}

		public int Phase
		{
			get
			{
				return phase;
			}
			set
			{
				phase = value;
			}
		}

		public bool IsRemovable
		{
			get
			{
				return this.isRemovable;
			}
			set
			{
				this.isRemovable = value;
			}
		}

		public string SerialNumber { get; set; }

		public string Barcode { get; set; }

		/// <summary>
		/// Generates a comma delimited string of all of the property values in the order
		/// that they were declared.
		/// </summary>
		public string ToCsv()
		{
			string report = "";
			// SerialNumber and Barcode are included too; each value is followed by a comma, so the
			// text ends with one, and a null value shows as nothing between commas.
			foreach (PropertyInfo stuffedCartridgeProperty in (GetType().GetProperties()))
			{
				report += stuffedCartridgeProperty.GetValue(this, null) + ",";
			}
			return report;
		}

		public string NameValueToCsv()
		{
			string report = "";
			foreach (PropertyInfo stuffedCartridgeProperty in (GetType().GetProperties()))
			{
				// Writes the same property walk as Name:value pairs, such as Rate:0.5, each
				// followed by a comma.
				report = report + stuffedCartridgeProperty.Name + ":" + stuffedCartridgeProperty.GetValue(this, null) + ",";
			}
			return report;
		}

		/// <summary>
		/// Generates a comma delimited string of all of the property names in the order
		/// that they were declared.
		/// </summary>
		public string PropertyNamesToCsv()
		{
			string report = "";
			foreach (PropertyInfo stuffedCartridgeProperty in (GetType().GetProperties()))
			{
				// Walks the properties the same way as ToCsv, so these names line up with its
				// values.
				report += stuffedCartridgeProperty.Name + ",";
			}
			return report;
		}
	}
}
