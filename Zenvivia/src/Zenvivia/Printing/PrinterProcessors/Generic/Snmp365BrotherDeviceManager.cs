/*
 * Audits a printer over SNMP and corrects the consumable entries already in a PrinterAuditData
 * before they are reported. QueryPrinter runs a fixed pipeline. It reads per-supply levels, fixes
 * duplex flags on listed models, maps consumables onto the printer's supply index table, drops
 * duplicate standard/high-yield entries, builds names and unique labels, trims labels, and
 * optionally hands off to StuffedSnmpManager. The SNMP walks share one session and change its
 * Timeout only briefly. Lists from the walks are matched to consumables by position. Most steps
 * swallow exceptions, so a failure leaves the remaining data as reported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using NetToolWorks.Snmp;

using Zenvivia.Printing.PrinterProcessors.StuffedCartridges;

namespace Zenvivia.Printing.PrinterProcessors.Generic
{
	public sealed class Snmp365BrotherDeviceManager : IPrinterSnmpDeviceManager
	{
		/// <summary>
		/// When null, QueryPrinter skips the stuffed-cartridge query entirely; otherwise the
		/// dictionary is passed to each StuffedSnmpManager it creates.
		/// </summary>
		private SerializableDictionary<string, StuffedCartridges.StuffedCartridge> _stuffedCartridges;

		private Logger _logger;
		/// <summary>
		/// Loaded once per type from an embedded XML resource. MapConsumableIndex keys it by
		/// "manufacturer model label" and reads each value as a string array: description, reported
		/// index and replacement index.
		/// </summary>
		private static readonly System.Collections.Hashtable _consumablesMap = (System.Collections.Hashtable)PrintingUtil.ReadXmlResource(PrintingUtil.EmbeddedDataResourcePrefix + "SnmpConsumableMap.xml");
		public Snmp365BrotherDeviceManager
			(
			ref Zenvivia.Printing.SerializableDictionary<string, Zenvivia.Printing.PrinterProcessors.StuffedCartridges.StuffedCartridge> stuffedCartridges,
			Logger logger
			)
		{
			_logger             = logger;
			_stuffedCartridges  = stuffedCartridges;
		} /* Snmp365BrotherDeviceManager */

		/// <summary>
		/// The order matters. Supply levels are read before GroupConsumables removes entries, so
		/// DetermineConsumableLevels can match levels to consumables by their original position.
		/// Naming runs after grouping, so only surviving duplicates get numbered labels. Indices
		/// are assigned last so they run 0..n-1 over the final group.
		/// </summary>
		void IPrinterSnmpDeviceManager.QueryPrinter(SnmpSession snmp, string networkAddress, PrinterAuditData auditData, int intPingDelay, string auditLevel, string[] userColorLabels, Dictionary<PrinterManager.RuntimeDataType, byte[]> queryResults)
		{
			List<int> supplyLevels = GetSupplyLevels(snmp, networkAddress, auditData, auditLevel);
			FixDuplexDrives(auditData);
			DetermineConsumableLevels(snmp, networkAddress, auditData, supplyLevels, auditLevel);
			GroupConsumables(auditData);
			NameConsumables(auditData);
			FixDescriptions(auditLevel, auditData);

			if ( _stuffedCartridges != null )
			{
				new StuffedSnmpManager(_stuffedCartridges, supplyLevels, _logger).Query(snmp, networkAddress, auditData);
			}

			SetConsumableIndices(auditData);
		} /* QueryPrinter */

		/// <summary>
		/// Gives the consumable labels for full audits when the description does not begin with the label.
		/// </summary>
		/// <param name="auditLevel"></param>
		/// <param name="auditData"></param>
		private void FixDescriptions(string auditLevel, PrinterAuditData auditData)
		{
			PrinterAuditData[] consumables;

			try
			{
				// Only full audits rewrite labels; every other level leaves them untouched.
				if (auditLevel != "Full")
				{
					return;
				}

				if (auditData.GetGroup(AuditGroup.Consumables, out consumables))
				{
					foreach (PrinterAuditData consumable in consumables)
					{
						string description = Convert.ToString(consumable.GetValue(AuditField.Description));
						string label = Convert.ToString(consumable.GetValue(AuditField.Label));

						if (description != null && label != null)
						{
							description = description.ToLower();
							label = label.ToLower();

							// Compared in lower case. For example, description "Black Toner" with
							// label "BK" gives "black toner", which does not start with "bk", so
							// the label becomes "black".
							if (!description.StartsWith(label))
							{
								consumable.SetValue(AuditField.Label, description.Replace(" toner", ""));
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		} /* FixDescriptions */

		/// <summary>
		/// Marks the duplex units of the known duplex models as present.
		/// </summary>
		/// <param name="printerAuditData"></param>
		private void FixDuplexDrives(PrinterAuditData printerAuditData)
		{
			PrinterAuditData[] duplexers;

			try
			{
				if (printerAuditData.GetGroup(AuditGroup.Duplexers, out duplexers))
				{
					foreach (PrinterAuditData duplexer in duplexers)
					{
						// A non-int Duplex value makes the cast in IsDuplexModel throw; the catch
						// below then ends the pass for the remaining duplexers.
						if (IsDuplexModel(printerAuditData, duplexer))
						{
							duplexer.SetValue(AuditField.Duplex, 1);
						}
					}
				}
			}
			catch (Exception)
			{
			}
		} /* FixDuplexDrives */

		private bool IsDuplexModel(PrinterAuditData printerAuditData, PrinterAuditData duplexer)
		{
			if (!printerAuditData.HasValue(AuditField.Manufacturer) || !printerAuditData.HasValue(AuditField.Model))
			{
				return false;
			}

			string manufacturer = Convert.ToString(printerAuditData.GetValue(AuditField.Manufacturer));
			string model        = Convert.ToString(printerAuditData.GetValue(AuditField.Model));
			object duplex       = duplexer.GetValue(AuditField.Duplex);

			// A duplexer already flagged with a nonzero Duplex value is left alone, so only unset
			// or zero flags are forced to 1.
			if (string.IsNullOrEmpty(manufacturer) || string.IsNullOrEmpty(model) || (duplex != null && (int)duplex != 0))
			{
				return false;
			}

			if (manufacturer.ToLower().StartsWith("brother"))
			{
				// The model match is a case-insensitive prefix test, so suffixed variants of these
				// five model names also count.
				return model.ToLower().StartsWith("hl-5250dn")
					|| model.ToLower().StartsWith("hl-5270dn")
					|| model.ToLower().StartsWith("hl-5280dw")
					|| model.ToLower().StartsWith("hl-5350dn")
					|| model.ToLower().StartsWith("hl-5370dw");
			}

			return false;
		} /* IsDuplexModel */

		/// <summary>
		/// Numbers the consumables in the order they are reported.
		/// </summary>
		/// <param name="printerAuditData"></param>
		private void SetConsumableIndices(PrinterAuditData printerAuditData)
		{
			PrinterAuditData[] consumables;

			if (printerAuditData.GetGroup(AuditGroup.Consumables, out consumables))
			{
				for (int i = 0; i < consumables.Length; i += 1)
				{
					consumables[i].SetValue(AuditField.Index, i);
				}
			}
		} /* SetConsumableIndices */

		/// <summary>
		/// Consumables of the same type and color are reported more than once (standard and high yield); keep only one of each.
		/// </summary>
		/// <param name="printerAuditData"></param>
		private void GroupConsumables(PrinterAuditData printerAuditData)
		{
			PrinterAuditData[] consumables;

			if (printerAuditData.GetGroup(AuditGroup.Consumables, out consumables))
			{
				Dictionary<string, List<PrinterAuditData>> groups = new Dictionary<string, List<PrinterAuditData>>();

				foreach (PrinterAuditData  data in consumables)
				{
					// Entries that lack either a type or a color are never grouped, so they always
					// survive.
					if (data.GetValue(AuditField.ConsumableType) != null && data.GetValue(AuditField.Color) != null)
					{
						// The key joins type and color with "|", so each type/color pair forms one
						// group.
						string key = Convert.ToString(data.GetValue(AuditField.ConsumableType)) + "|" + Convert.ToString(data.GetValue(AuditField.Color));

						if (!groups.ContainsKey(key))
						{
							groups.Add(key, new List<PrinterAuditData>());
							groups[key].Add(data);
						}
						else
						{
							groups[key].Add(data);
						}
					}
				}

				List<PrinterAuditData> merges = new List<PrinterAuditData>();

				foreach (string key in groups.Keys)
				{
					List<PrinterAuditData> candidates = groups[key];
					MergeConsumables(merges, candidates);
				}

				// Removal works by reference and keeps the original order of the survivors.
				List<PrinterAuditData> mergedConsumables = new List<PrinterAuditData>(consumables);

				foreach (PrinterAuditData  merge in merges)
				{
					mergedConsumables.Remove(merge);
				}

				printerAuditData.SetGroup(AuditGroup.Consumables, mergedConsumables.ToArray());
			}
		} /* GroupConsumables */

		/// <summary>
		/// True for a yield from 0 up to and including Constants.StandardTonerYield; null or
		/// negative yields are false.
		/// </summary>
		private static bool IsStandardYield(PrinterAuditData sourceConsumable)
		{
			if (sourceConsumable.GetValue(AuditField.PageYield) != null)
			{
				if ((int)sourceConsumable.GetValue(AuditField.PageYield) >= 0)
				{
					if ((int)sourceConsumable.GetValue(AuditField.PageYield) <= Constants.StandardTonerYield)
					{
						return true;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// A yield exactly equal to Constants.StandardTonerYield satisfies both this test and
		/// IsStandardYield.
		/// </summary>
		private static bool IsHighYield(PrinterAuditData sourceConsumable)
		{
			if (sourceConsumable.GetValue(AuditField.PageYield) != null)
			{
				if ((int)sourceConsumable.GetValue(AuditField.PageYield) >= Constants.StandardTonerYield)
				{
					return true;
				}
			}
			
			return false;
		}
		
		private static bool HasPageYield(PrinterAuditData sourceConsumable)
		{
			if (sourceConsumable.GetValue(AuditField.PageYield) != null)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Acts only on groups of exactly two; groups of one or three or more are left whole. The
		/// stages run in turn: standard yield, then high yield with a yield present, then high
		/// yield, then any yield present. At the first stage where exactly one candidate qualifies,
		/// the other goes into merges, meaning it is removed. If both qualify, the pair is kept.
		/// For example, with yields 2000 and 6000 and StandardTonerYield between them, candidate 0
		/// is standard and candidate 1 is not, so candidate 1 is removed.
		/// </summary>
		private static void MergeConsumables(List<PrinterAuditData> merges, List<PrinterAuditData> candidates)
		{
			bool done = false;
			bool mismatch = false;

			if (candidates != null)
			{
				if (candidates.Count == 2)
				{
					if (IsStandardYield(candidates[0]))
					{
						if (IsStandardYield(candidates[1]))
						{
							mismatch = true;
						}
						else
						{
							merges.Add(candidates[1]);
							done = true;
						}
					}
					else if (IsStandardYield(candidates[1]))
					{
						merges.Add(candidates[0]);
						done = true;
					}

					if (done || mismatch)
					{
						return;
					}

					// This stage is only reached when neither candidate is standard yield, so here
					// "high" means above the standard limit.
					if (IsHighYield(candidates[0]) && HasPageYield(candidates[0]))
					{
						if (IsHighYield(candidates[1]) && HasPageYield(candidates[1]))
						{
							mismatch = true;
						}
						else
						{
							merges.Add(candidates[1]);
							done = true;
						}
					}
					else if (IsHighYield(candidates[1]) && HasPageYield(candidates[1]))
					{
						merges.Add(candidates[0]);
						done = true;
					}

					if (done || mismatch)
					{
						return;
					}

					if (IsHighYield(candidates[0]))
					{
						if (IsHighYield(candidates[1]))
						{
							mismatch = true;
						}
						else
						{
							merges.Add(candidates[1]);
							done = true;
						}
					}
					else if (IsHighYield(candidates[1]))
					{
						merges.Add(candidates[0]);
						done = true;
					}

					if (done || mismatch)
					{
						return;
					}
					
					// By now neither yield is standard or high, so any yield present is negative;
					// a negative yield is still preferred over a missing one.
					if (HasPageYield(candidates[0]))
					{
						if (HasPageYield(candidates[1]))
						{
							mismatch = true;
						}
						else
						{
							merges.Add(candidates[1]);
							done = true;
						}
					}
					else if (HasPageYield(candidates[1]))
					{
						merges.Add(candidates[0]);
						done = true;
					}
				}
			}
		} /* MergeConsumables */

		/// <summary>
		/// Gives every consumable a name from its type and tray, and makes the labels of consumables that share a name unique.
		/// </summary>
		/// <param name="printerAuditData"></param>
		public void NameConsumables(PrinterAuditData printerAuditData)
		{
			PrinterAuditData[] consumables;

			if (printerAuditData.GetGroup(AuditGroup.Consumables, out consumables))
			{
				try
				{
					foreach (PrinterAuditData  data in consumables)
					{
						// An existing Name is kept. Otherwise the name is the ConsumableTypes
						// member name, prefixed by the tray and Constants.Space when a tray is
						// set. For example, type Toner in tray 2 gives "2", Constants.Space,
						// "Toner".
						if (data.GetValue(AuditField.Name) == null)
						{
							string name = "";

							if (data.GetValue(AuditField.ConsumableType) != null)
							{
								// If the stored value's type does not match the enum, IsDefined
								// throws and the catch below silently ends all naming for this
								// audit.
								if (Enum.IsDefined(typeof(ConsumableTypes), data.GetValue(AuditField.ConsumableType)))
								{
									ConsumableTypes consumableType = (ConsumableTypes)Enum.Parse(typeof(ConsumableTypes), Convert.ToString(data.GetValue(AuditField.ConsumableType)));
									name = Convert.ToString(consumableType);
								}
							}

							if (data.GetValue(AuditField.Tray) != null)
							{
								name = string.Concat(data.GetValue(AuditField.Tray), Constants.Space, name);
							}

							data.SetValue(AuditField.Name, name);
						}
					}

					Dictionary<string, List<PrinterAuditData>> namesakes = new Dictionary<string, List<PrinterAuditData>>();

					foreach (PrinterAuditData  data in consumables)
					{
						if (data.GetValue(AuditField.Name) != null)
						{
							if (!namesakes.ContainsKey(Convert.ToString(data.GetValue(AuditField.Name))))
							{
								namesakes.Add(Convert.ToString(data.GetValue(AuditField.Name)), new List<PrinterAuditData>());
								namesakes[Convert.ToString(data.GetValue(AuditField.Name))].Add(data);
							}
							else
							{
								namesakes[Convert.ToString(data.GetValue(AuditField.Name))].Add(data);
							}
						}
					}

					foreach (string key in namesakes.Keys)
					{
						List<PrinterAuditData> candidates = namesakes[key];

						// Only names shared by two or more consumables get their labels prefixed
						// with the title-cased name, and only when the label does not already
						// start with that name.
						if (candidates != null && candidates.Count > 1)
						{
							foreach (PrinterAuditData candidate in candidates)
							{
								if (candidate.GetValue(AuditField.Label) != null && candidate.GetValue(AuditField.Name) != null)
								{
									if (!Convert.ToString(candidate.GetValue(AuditField.Label)).ToLower().StartsWith(Convert.ToString(candidate.GetValue(AuditField.Name)).ToLower()))
									{
										candidate.SetValue
										(
											AuditField.Label,
											CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Convert.ToString(candidate.GetValue(AuditField.Name)).ToLower())
											+ Constants.Space
											+ Convert.ToString(candidate.GetValue(AuditField.Label))
										);
									}
								}
							}
						}
					}

					Dictionary<string, int> labelCounts = new Dictionary<string, int>();

					// The first occurrence of a label keeps it; later ones get a running count.
					// For example, three "Black Toner" labels become "Black Toner", "Black Toner
					// 2" and "Black Toner 3". Counts are keyed on the label as read, so a suffixed
					// result is never counted itself.
					foreach (PrinterAuditData  data in consumables)
					{
						if (data.GetValue(AuditField.Label) != null)
						{
							string label = Convert.ToString(data.GetValue(AuditField.Label));

							if (!labelCounts.ContainsKey(label))
							{
								labelCounts[label] = 1;
							}
							else
							{
								labelCounts[label] = labelCounts[label] + 1;
								data.SetValue(AuditField.Label, string.Concat(label, Constants.Space, labelCounts[label]));
							}
						}
					}

					FixLabels(consumables);
				}
				catch (Exception)
				{
				}
			}
		} /* NameConsumables */

		/// <summary>
		/// Runs only on entries that carry OriginalMaxValue. For those, it strips the percent sign,
		/// the range-warning phrases and "True " from Label, Description and Units, then trims
		/// them.
		/// </summary>
		public static void FixLabels(PrinterAuditData[] printerAuditData)
		{
			foreach (PrinterAuditData  data in printerAuditData)
			{
				if (data.GetValue(AuditField.OriginalMaxValue) != null)
				{
					data.SetValue
					(
						AuditField.Label,
						Convert.ToString(data.GetValue(AuditField.Label)).Replace(Constants.Percent, Constants.Empty)
					);
					data.SetValue
					(
						AuditField.Description,
						Convert.ToString(data.GetValue(AuditField.Description)).Replace(" less than minimum range value", "").Replace(" greater than maximum range value", "").Replace("True ", "").Trim()
					);
					data.SetValue
					(
						AuditField.Label,
						Regex.Replace(Convert.ToString(data.GetValue(AuditField.Label)), " less than minimum range value", "")
					);
					data.SetValue
					(
						AuditField.Label,
						Convert.ToString(data.GetValue(AuditField.Label)).Replace(" greater than maximum range value", "").Replace("True ", "").Trim()
					);
					data.SetValue
					(
						AuditField.Units,
						Convert.ToString(data.GetValue(AuditField.Units)).Replace("True ", "").Replace(Constants.Percent, "").Trim()
					);
				}
			}
		} /* FixLabels */

		/// <summary>
		/// Maps the consumables onto the printer's supply table and corrects their levels.
		/// </summary>
		/// <param name="snmp"></param>
		/// <param name="networkAddress"></param>
		/// <param name="auditData"></param>
		/// <param name="supplyLevels"></param>
		/// <param name="auditLevel"></param>
		private void DetermineConsumableLevels(SnmpSession snmp, string networkAddress, PrinterAuditData auditData, List<int> supplyLevels, string auditLevel)
		{
			PrinterAuditData[] consumables;

			// Status, event and discovery audits leave consumable levels as reported.
			if (PrintingUtil.IsStatusOnlyAudit(auditLevel, auditData)
				|| auditLevel == "Status"
				|| auditLevel == "Events"
				|| auditLevel == "Discovery")
			{
				return;
			}

			if (auditData.GetGroup(AuditGroup.Consumables, out consumables))
			{
				try
				{
					List<int> indices = GetPrinterConsumableIndices(snmp, networkAddress, consumables, auditLevel);

					if (indices != null && indices.Count > 0)
					{
						int position = -1;

						foreach (PrinterAuditData consumable in consumables)
						{
							position += 1;

							// Consumables beyond the end of the index list are skipped but the
							// loop continues; positions pair the nth consumable with the nth
							// walked entry.
							if (indices.Count >= position + 1)
							{
								// May overwrite indices[position] in place, so the check against 4
								// below sees the mapped index rather than the reported one.
								MapConsumableIndex(auditData, indices, position, consumable);

								// When the level walked at this position is -3 and MaxValue is
								// positive, the consumable is reported full (Value = MaxValue),
								// and the index handling is skipped.
								if (supplyLevels != null
									&& supplyLevels.Count >= position + 1
									&& supplyLevels[position] == -3
									&& consumable.GetValue(AuditField.MaxValue) != null)
								{
									if ((int)consumable.GetValue(AuditField.MaxValue) > 0)
									{
										consumable.SetValue(AuditField.Value, consumable.GetValue(AuditField.MaxValue));
										continue;
									}
								}

								// A consumable without a value ends the whole loop, so every later
								// consumable keeps its values unadjusted.
								if (!consumable.HasValue(AuditField.Value))
								{
									break;
								}

								if (consumable.GetValue(AuditField.Value) == null)
								{
									break;
								}

								int supplyIndex = indices[position];

								// For a non-inverted consumable at supply index 4, the reading is
								// flipped. A percentage of 30 becomes 70. Without a percentage,
								// Value 2000 with MaxValue 10000 becomes 8000.
								if (!consumable.IsInverted && supplyIndex == 4)
								{
									if (consumable.GetValue(AuditField.Percentage) != null)
									{
										consumable.SetValue(AuditField.Percentage, 100 - (int)consumable.GetValue(AuditField.Percentage));
									}
									else if (consumable.HasValue(AuditField.MaxValue) && consumable.HasValue(AuditField.Value))
									{
										if (consumable.GetValue(AuditField.MaxValue) != null
											&& consumable.GetValue(AuditField.Value) != null
											&& (int)consumable.GetValue(AuditField.MaxValue) > 0
											&& (int)consumable.GetValue(AuditField.Value) >= 0)
										{
											consumable.SetValue(AuditField.Value, (int)consumable.GetValue(AuditField.MaxValue) - (int)consumable.GetValue(AuditField.Value));
										}
									}
								}
							}
						}
					}
					else
					{
						// Reached only when the index walk returned nothing.
						FixFusingUnit(consumables, auditLevel);
					}
				}
				catch (Exception)
				{
				}
			}
		} /* DetermineConsumableLevels */

		private void FixFusingUnit(PrinterAuditData[] consumables, string auditLevel)
		{
			// Applies only to "Supplies" audits; any other level leaves fusing values as they are.
			if (auditLevel == "Supplies")
			{
				try
				{
					foreach (PrinterAuditData consumable in consumables)
					{
						if (consumable.GetValue(AuditField.ConsumableType) != null)
						{
							if ((int)ConsumableTypes.Fusing == (int)consumable.GetValue(AuditField.ConsumableType))
							{
								if (consumable.GetValue(AuditField.Value) != null)
								{
									// For fusing units only, a value of 99999 is raised to
									// int.MaxValue and a value of 0 is replaced with 100000.
									if ((int)consumable.GetValue(AuditField.Value) == 99999)
									{
										consumable.SetValue(AuditField.Value, int.MaxValue);
									}
									else if ((int)consumable.GetValue(AuditField.Value) == 0)
									{
										consumable.SetValue(AuditField.Value, 100000);
									}
								}
							}
						}
					} /* foreach consumable */
				}
				catch (Exception)
				{
				}
			}
		} /* FixFusingUnit */

		private static void MapConsumableIndex(PrinterAuditData printerAuditData, List<int> indices, int position, PrinterAuditData consumable)
		{
			int index = indices[position];

			// Without manufacturer, model and label no lookup key can be built, so the index stays
			// as reported.
			if (printerAuditData.GetValue(AuditField.Manufacturer) != null
				&& printerAuditData.GetValue(AuditField.Model) != null
				&& consumable.GetValue(AuditField.Label) != null)
			{
				string key = string.Concat(new object[]
				{
					printerAuditData.GetValue(AuditField.Manufacturer),
					Constants.Space,
					printerAuditData.GetValue(AuditField.Model),
					Constants.Space,
					consumable.GetValue(AuditField.Label)
				});

				if (_consumablesMap.ContainsKey(key))
				{
					string[] mapping = (string[])_consumablesMap[key];

					// Both the description and the reported index must equal the stored entry;
					// only then is the third entry parsed. An unparsable replacement leaves the
					// index unchanged.
					if (string.Equals(Convert.ToString(consumable.GetValue(AuditField.Description)), mapping[0])
						&& string.Equals(index.ToString(), mapping[1]))
					{
						int mappedIndex = 0;

						if (int.TryParse(mapping[2], out mappedIndex))
						{
							indices[position] = mappedIndex;
						}
					}
				}
			}
		} /* MapConsumableIndex */

		#region Private Methods
		private List<int> GetPrinterConsumableIndices(SnmpSession snmp, string networkAddress, PrinterAuditData[] consumables, string auditLevel)
		{
			List<int> supplies = GetPrinterConsumableIndices(snmp, networkAddress);

			// For Configuration and Complete audits the list is padded with int.MinValue up to the
			// consumable count. Every consumable then has an entry, and no padded entry equals 4.
			if (auditLevel == "Configuration"
				|| auditLevel == "Complete")
			{
				for (int i = supplies.Count; i < consumables.Length; i += 1)
				{
					supplies.Add(int.MinValue);
				}
			}

			return supplies;
		} /* GetPrinterConsumableIndices */

		private List<int> GetPrinterConsumableIndices(SnmpSession snmp, string networkAddress)
		{
			// Walks the table starting from supplyOid. Each reply's OID becomes the next request,
			// and the walk stops once a reply is missing, has no value or its OID leaves the
			// supplyOid prefix.
			List<int> supplies = new List<int>();
			string supplyOid = "1.3.6.1.2.1.43.11.1.1.3.1";
			SnmpErrorStatus status;
			SnmpVariableWrapper supplyDescription = null;
			string nextOid = supplyOid;

			try
			{
				do
				{
					supplyDescription = snmp.GetSnmpVariable(networkAddress + nextOid, out status);

					// A missing reply is retried once with triple the timeout. The finally block
					// restores the session's original Timeout even if the retry throws.
					if (supplyDescription == null || supplyDescription.Value == null)
					{
						int timeout = snmp.Timeout;

						try
						{
							snmp.Timeout = snmp.Timeout * 3;
							supplyDescription = snmp.GetSnmpVariable(networkAddress + nextOid, out status);
						}
						catch
						{
						}
						finally
						{
							snmp.Timeout = timeout;
						}
					}

					if (supplyDescription == null)
					{
						break;
					}

					if (supplyDescription.Value == null)
					{
						break;
					}

					if (!Convert.ToString(supplyDescription.OID).StartsWith(supplyOid))
					{
						break;
					}

					nextOid = Convert.ToString(supplyDescription.OID);

					int index;

					if (int.TryParse(Convert.ToString(supplyDescription.Value), out index))
					{
						supplies.Add(index);
					}
					else
					{
						// A non-numeric value still takes a slot as int.MaxValue, so later
						// positions stay aligned with the consumables.
						supplies.Add(int.MaxValue);
					}
				}
				while (Convert.ToString(supplyDescription.OID).StartsWith(supplyOid));
			}
			catch (Exception)
			{
			}

			return supplies;
		} /* GetPrinterConsumableIndices */

		private List<int> GetSupplyLevels(SnmpSession snmp, string networkAddress, PrinterAuditData printerAuditData, string auditLevel)
		{
			PrinterAuditData[] consumables;
			List<int> levels = new List<int>();

			// Without a consumables group no walk is made and an empty list is returned.
			if (printerAuditData.GetGroup(AuditGroup.Consumables, out consumables))
			{
				string levelOid = "ur1847:::NUNU";
				SnmpErrorStatus status;
				SnmpVariableWrapper level = null;
				string nextOid = levelOid;

				try
				{
					do
					{
						// Uses the same walk, retry and stop rules as the supply index walk, but
						// starts from levelOid.
						level = snmp.GetSnmpVariable(networkAddress + nextOid, out status);

						if (level == null || level.Value == null)
						{
							int timeout = snmp.Timeout;

							try
							{
								snmp.Timeout = snmp.Timeout * 3;
								level = snmp.GetSnmpVariable(networkAddress + nextOid, out status);
							}
							catch
							{
							}
							finally
							{
								snmp.Timeout = timeout;
							}
						}

						if (level == null)
						{
							break;
						}

						if (level.Value == null)
						{
							break;
						}

						if (!Convert.ToString(level.OID).StartsWith(levelOid))
						{
							break;
						}

						nextOid = Convert.ToString(level.OID);

						int value;

						if (int.TryParse(Convert.ToString(level.Value), out value))
						{
							levels.Add(value);
						}
						else
						{
							// An unparsable level becomes int.MaxValue so positions still line up;
							// it never matches the -3 check in DetermineConsumableLevels.
							levels.Add(int.MaxValue);
						}
					}
					while (Convert.ToString(level.OID).StartsWith(levelOid));
				}
				catch (Exception)
				{
				}

				// Padding with int.MinValue gives Configuration and Complete audits a level entry
				// for every consumable; a short walk is padded only for those levels.
				if (auditLevel == "Configuration" || auditLevel == "Complete")
				{
					for (int i = levels.Count; i < consumables.Length; i += 1)
					{
						levels.Add(int.MinValue);
					}
				}
			}

			return levels;
		} /* GetSupplyLevels */
		#endregion
	} /* Snmp365BrotherDeviceManager */
}
