/*
 * Holds one named meter reading with its date; the three-argument constructor stores the name both
 * as the enum and as its integer MeterID.
 */
using System;
using System.Xml.Serialization;

namespace BriroVan.Engine.Data
{
	/// <summary>
	/// A simple meter object
	/// </summary>
	[Serializable()]
	public class ZENVIVIAMeter
	{
		public ZENVIVIAMeterNames Name;
		public int MeterID;
		public double Value;
		public DateTime Date = DateTime.MinValue;

		public ZENVIVIAMeter() { }

		public ZENVIVIAMeter(DateTime date, ZENVIVIAMeterNames name, double value)
		{
			Date = date;
			Name = name;
			MeterID = (int)name;
			Value = value;
		}
	}
}
