/*
 * Holds one named coverage reading with its date; the three-argument constructor stores the name
 * both as the enum and as its integer CoverageID.
 */
using System;
using System.Xml.Serialization;

namespace BriroVan.Engine.Data
{
	/// <summary>
	/// A simple coverage object
	/// </summary>

	[Serializable()]
	public class ZENVIVIACoverage
	{
		public ZENVIVIACoverageNames Name;
		public int CoverageID;
		public double Value;
		public DateTime Date = DateTime.MinValue;

		public ZENVIVIACoverage() { }

		public ZENVIVIACoverage(DateTime date, ZENVIVIACoverageNames name, double value)
		{
			Date = date;
			Name = name;
			CoverageID = (int)name;
			Value = value;
		}
	}
}
