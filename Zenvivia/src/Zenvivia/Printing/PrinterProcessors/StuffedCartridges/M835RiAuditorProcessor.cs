/*
 * Marks printer supplies that match serial-number and description rules and keeps an estimated
 * level for each across polls. Every supply reporting index, level and max capacity has a serial
 * read over SNMP; that serial's prefix, or the supply serial plus a description found in a
 * capacity table loaded from an embedded resource in the constructor, selects it. A selected
 * supply gets a cartridge type and, where possible, a capacity and a StuffedCartridge record in
 * the caller's shared dictionary. While its Phase holds one value a record re-baselines until its
 * computed level holds and enough pages pass, then switches Phase and fixes a per-page rate;
 * otherwise levels are estimated from that rate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Zenvivia.Printing;

[assembly: Zenvivia.Printing.PrinterProcessors.StuffedCartridges.AssemblyInfoAttribute("Lexmark M835 Rip.")]
namespace Zenvivia.Printing.PrinterProcessors.StuffedCartridges
{
	/// <summary>
	/// The constructor discards its string; applied to the assembly, the attribute only records the
	/// text in metadata.
	/// </summary>
	internal class AssemblyInfoAttribute : Attribute
	{
		public AssemblyInfoAttribute(string str)
		{ }
	}

	internal class StuffedCartridgeProcessor
	{
		private Logger log;
		/// <summary>
		/// Owned by the caller and changed here: records are added on creation and removed after
		/// two low estimates in a row, so state carries over between Process calls.
		/// </summary>
		private SerializableDictionary<string, StuffedCartridge> cartridges;
		/// <summary>
		/// Translates characters of a serial's capacity code in DecodeCapacityCode; filled once in
		/// the constructor.
		/// </summary>
		private Dictionary<string, string> characterMap;
		/// <summary>
		/// Keyed by supply description; lookups try an exact key first, then any key the
		/// description starts with.
		/// </summary>
		private Dictionary<string, CartridgeCapacityInfo> capacityInfos;
		/// <summary>
		/// Indexed directly by supply index, so an index outside the list throws.
		/// </summary>
		private List<int> supplyTypes;
		private string supplyOidFormat = LB.A(1338);

		public StuffedCartridgeProcessor(SerializableDictionary<string, StuffedCartridge> cartridges, List<int> supplyTypes, Logger log)
		{
			this.log = log;
			this.cartridges = cartridges;
			this.supplyTypes = supplyTypes;
			characterMap = CreateCharacterMap();
			capacityInfos = LoadCapacityInfos();
		}

		public void Process(PrinterConfigurationData configurationData, string oidPrefix, PrinterAuditData printerAuditData)
		{
			try
			{
				// A missing Supplies group, or any failure outside ProcessSupply's own catch, ends
				// the whole call silently.
				PrinterAuditData[] supplies = printerAuditData.SubGroups[AuditGroup.Supplies];
				if (supplies != null)
				{
					foreach (PrinterAuditData supplyAuditData in supplies)
					{
						ProcessSupply(configurationData, oidPrefix, printerAuditData, supplyAuditData);
					}
				}
			}
			catch (Exception)
			{ }
		}

		private void ProcessSupply(PrinterConfigurationData configurationData, string oidPrefix, PrinterAuditData printerAuditData, PrinterAuditData supplyAuditData)
		{
			try
			{
				// Supplies lacking any of these three fields are skipped before anything is read
				// over SNMP.
				if (!supplyAuditData.Supports(AuditField.SupplyIndex) ||
					!supplyAuditData.Supports(AuditField.SupplyLevel) ||
					!supplyAuditData.Supports(AuditField.SupplyMaxCapacity))
				{
					return;
				}

				int supplyIndex = (int)supplyAuditData[AuditField.SupplyIndex];
				// Throws when no usable level can be derived, which the catch below turns into
				// skipping just this supply.
				double levelPercentage = GetLevelPercentage(supplyAuditData);
				string serialNumber = GetSnmpString(configurationData, oidPrefix + String.Format(supplyOidFormat, (object)(supplyIndex + MB.A(244))));
				int sccMaxCapacity = GetSccMaxCapacity(serialNumber, supplyAuditData);
				if (IsStuffedCartridge(serialNumber, supplyAuditData, printerAuditData))
				{
					supplyAuditData[AuditField.SupplyCartridgeType] = LB.A(195);
					// The stuffed capacity is left unset when the computed value equals the
					// MB.A(252) value.
					if (sccMaxCapacity != MB.A(252))
					{
						supplyAuditData[AuditField.StuffedCapacity] = sccMaxCapacity;
					}
					StuffedCartridge cartridge = GetOrCreateCartridge(printerAuditData, supplyAuditData, levelPercentage, serialNumber, sccMaxCapacity, configurationData, oidPrefix, supplyIndex);
					if (cartridge != null)
					{
						UpdateCartridge(cartridge, printerAuditData, supplyAuditData, levelPercentage, supplyIndex);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		private StuffedCartridge GetOrCreateCartridge(PrinterAuditData printerAuditData, PrinterAuditData supplyAuditData, double levelPercentage, string serialNumber, int sccMaxCapacity, PrinterConfigurationData configurationData, string oidPrefix, int supplyIndex)
		{
			// The id is built from the printer and supply audits together, so a cartridge seen
			// again on a later poll reuses its record whatever its level.
			string uniqueId = new CartridgeIdentity(printerAuditData, supplyAuditData).GetUniqueId();
			StuffedCartridge cartridge = FindCartridge(uniqueId);
			if (null != cartridge)
			{
				return cartridge;
			}
			if (IsLevelHighEnough(levelPercentage))
			{
				cartridge = CreateCartridge(uniqueId, printerAuditData, supplyAuditData, sccMaxCapacity, levelPercentage, supplyIndex);
				// A null from CreateCartridge is stored too; FindCartridge then returns null for
				// that id, so creation is tried again on the next poll.
				cartridges[uniqueId] = cartridge;
				return cartridge;
			}
			return null;
		}

		private StuffedCartridge CreateCartridge(string uniqueId, PrinterAuditData printerAuditData, PrinterAuditData supplyAuditData, int sccMaxCapacity, double levelPercentage, int supplyIndex)
		{
			// Creation stops when the capacity lookup yields the MB.A(260) value, handing the
			// caller null.
			int maxCapacity = GetMaxCapacity(supplyAuditData, supplyIndex);
			if (maxCapacity == MB.A(260))
				return null;
			StuffedCartridge cartridge = new StuffedCartridge();
			cartridge.UniqueId = uniqueId;
			cartridge.Phase = MB.A(264);
			cartridge.SccMaxCapacity = sccMaxCapacity;
			cartridge.MaxCapacity = maxCapacity;
			cartridge.ConsumableLevel = (int)supplyAuditData[AuditField.SupplyLevel];
			cartridge.LevelPercentage = levelPercentage;
			// InitialPageCountTotal and InitialSccLevelPercentage keep their class defaults of 0
			// and 1.00 here; the first calibration pass that computes a different level
			// re-baselines them.
			cartridge.InitialLevelPercentage = cartridge.LevelPercentage;
			if (printerAuditData[AuditField.TotalPageCount] != null)
			{
				cartridge.PageCountTotal = (int)printerAuditData[AuditField.TotalPageCount];
			}
			else
			{
				cartridge.PageCountTotal = MB.A(280);
			}
			cartridge.SccLevelPercentage = CalculateSccLevel(cartridge, cartridge.LevelPercentage);
			return cartridge;
		}

		private string GetSnmpString(PrinterConfigurationData configurationData, string oid)
		{
			string value = null;
			SnmpVariableWrapper variable = null;
			// The original timeout is saved so each retry can raise it while the finally blocks
			// restore it, even when Get throws.
			int maxIdleTimeSeconds = configurationData.MaxIdleTimeSeconds;
			try
			{
				variable = configurationData.Get(oid);
			}
			catch
			{
			}
			if (variable == null)
			{
				try
				{
					// Second attempt with the idle time scaled by the MB.A(284) factor; a third
					// attempt below uses the MB.A(288) factor.
					configurationData.MaxIdleTimeSeconds = maxIdleTimeSeconds * MB.A(284);
					variable = configurationData.Get(oid);
				}
				catch
				{
				}
				finally
				{
					configurationData.MaxIdleTimeSeconds = maxIdleTimeSeconds;
				}
			}
			if (variable == null)
			{
				try
				{
					configurationData.MaxIdleTimeSeconds = maxIdleTimeSeconds * MB.A(288);
					variable = configurationData.Get(oid);
				}
				catch
				{
				}
				finally
				{
					configurationData.MaxIdleTimeSeconds = maxIdleTimeSeconds;
				}
			}
			if (variable != null)
			{
				if (oid.StartsWith(LB.A(210)))
				{
					string rawValue = Convert.ToString(variable.Value);
					value = PrintingUtil.RemoveNullsFromString(rawValue);
				}
				else
				{
					value = Convert.ToString(variable.Value);
				}
			}
			else
			{
				// Null means all three attempts failed; HasStuffedSerialPrefix treats a null
				// serial as no match.
				return null;
			}
			return value.Trim();
		}

		private void UpdateCartridge(StuffedCartridge cartridge, PrinterAuditData printerAuditData, PrinterAuditData supplyAuditData, double levelPercentage, int supplyIndex)
		{
			int pageCount = (printerAuditData[AuditField.TotalPageCount] != null ? (int)printerAuditData[AuditField.TotalPageCount] : MB.A(296));
			double sccLevel = MB.amt(304);
			if (cartridge.Phase == MB.A(312))
			{
				sccLevel = CalculateSccLevel(cartridge, levelPercentage);
				// While calibrating, any change in the computed level moves the baseline (SCC
				// level, page count and raw level) to this poll, so the rate is only measured
				// after the level stops moving between polls.
				if (cartridge.InitialSccLevelPercentage != sccLevel)
				{
					cartridge.InitialSccLevelPercentage = sccLevel;
					cartridge.InitialPageCountTotal = pageCount;
					cartridge.InitialLevelPercentage = levelPercentage;
				}
				else if (HasEnoughPagesElapsed(cartridge, pageCount, supplyIndex))
				{
					cartridge.Phase = MB.A(316);
					// Example: a start of 1.00 at page 1000 and a baseline of 0.90 at page 1500
					// give (1.00 - 0.90) / (1500 - 1000) = 0.0002 per page, since both differences
					// change sign together. Equal page counts give a rate of zero instead of a
					// division by zero.
					cartridge.Rate = (cartridge.InitialPageCountTotal == cartridge.PageCountTotal) ? 0 :
						((cartridge.SccLevelPercentage - cartridge.InitialSccLevelPercentage) /
						(cartridge.InitialPageCountTotal - cartridge.PageCountTotal));
				}
			}
			else
			{
				sccLevel = EstimateSccLevel(cartridge, levelPercentage, pageCount);
				// An estimate below InitialLevelPercentage, the raw level at the last baseline,
				// marks the record once; a second in a row removes it from the shared dictionary,
				// and any estimate at or above clears the mark.
				if (sccLevel < cartridge.InitialLevelPercentage)
				{
					if (cartridge.IsRemovable)
					{
						this.cartridges.Remove(cartridge.UniqueId);
					}
					else
					{
						cartridge.IsRemovable = true;
					}
				}
				else
				{
					cartridge.IsRemovable = false;
				}
			}
			cartridge.ConsumableLevel = (int)supplyAuditData[AuditField.SupplyLevel];
			if (sccLevel != MB.amt(332))
			{
				// The level is scaled by the MB.amt(344) factor and truncated, not rounded, by the
				// int cast.
				supplyAuditData[AuditField.StuffedLevelPercentage] = (int)(sccLevel * MB.amt(344));
			}
		}

		private bool HasEnoughPagesElapsed(StuffedCartridge cartridge, int pageCount, int supplyIndex)
		{
			// Supply types outside the tracked pair wait for a share of MaxCapacity in pages,
			// scaled by MB.amt(352); tracked types wait for a fixed page count.
			if (!IsTrackedSupplyType(supplyIndex))
			{
				return (pageCount - cartridge.InitialPageCountTotal > cartridge.MaxCapacity * MB.amt(352));
			}
			return (pageCount - cartridge.InitialPageCountTotal > MB.A(360));
		}

		private StuffedCartridge FindCartridge(string uniqueId)
		{
			if (this.cartridges.ContainsKey(uniqueId))
			{
				return this.cartridges[uniqueId];
			}
			return null;
		}

		private double GetLevelPercentage(PrinterAuditData supplyAuditData)
		{
			// A percent-remaining value wins and is divided by MB.amt(372); any IConvertible value
			// is accepted through ChangeType.
			if (supplyAuditData[AuditField.SupplyPercentRemaining] != null)
			{
				object value = supplyAuditData[AuditField.SupplyPercentRemaining];
				double percent = (double)Convert.ChangeType(value, typeof(double));
				return percent / MB.amt(372);
			}
			if (HasValidLevels(supplyAuditData))
			{
				// Otherwise level over max capacity is used, e.g. 300 of 1200 gives 0.25, returned
				// only inside the MB.amt(388) to MB.amt(396) range.
				double level = Convert.ToInt32(supplyAuditData[AuditField.SupplyLevel]) /
					(double)(int)supplyAuditData[AuditField.SupplyMaxCapacity];
				if (level >= MB.amt(388))
				{
					if (level <= MB.amt(396))
					{
						return level;
					}
				}
			}
			// Throwing is how an unusable supply is rejected; ProcessSupply catches it and skips
			// the supply.
			throw new Exception(LB.A(263));
		}

		private static bool HasValidLevels(PrinterAuditData supplyAuditData)
		{
			if (supplyAuditData[AuditField.SupplyLevel] != null &&
					supplyAuditData[AuditField.SupplyMaxCapacity] != null)
			{
				int level = (int)supplyAuditData[AuditField.SupplyLevel];
				int maxCapacity = (int)supplyAuditData[AuditField.SupplyMaxCapacity];
				if (level >= MB.A(420))
				{
					return (maxCapacity > MB.A(424));
				}
				return false;
			}
			return false;
		}

		private double CalculateSccLevel(StuffedCartridge cartridge, double levelPercentage)
		{
			// The gap between levelPercentage and MB.amt(444) is scaled by MaxCapacity over
			// SccMaxCapacity and subtracted from MB.amt(436); an SccMaxCapacity of zero yields
			// infinity or NaN in double arithmetic rather than an exception.
			return MB.amt(436) - ((MB.amt(444) - levelPercentage) * cartridge.MaxCapacity) / cartridge.SccMaxCapacity;
		}

		private double EstimateSccLevel(StuffedCartridge cartridge, double levelPercentage, int pageCount)
		{
			// Extrapolates linearly from the baseline, capped by the reported level: a baseline of
			// 0.80 at page 2000 with rate 0.0002 gives 0.70 at page 2500, and a reported 0.65
			// would win instead.
			return Math.Min(levelPercentage, (cartridge.InitialSccLevelPercentage -
				(cartridge.Rate * (pageCount - cartridge.InitialPageCountTotal))));
		}

		private bool IsTrackedSupplyType(int supplyIndex)
		{
			int supplyType = this.supplyTypes[supplyIndex];
			if (supplyType == MB.A(452) || supplyType == MB.A(456))
			{
				return true;
			}
			return false;
		}

		private bool IsLevelHighEnough(double levelPercentage)
		{
			return levelPercentage >= MB.amt(468);
		}

		private bool IsStuffedCartridge(string serialNumber, PrinterAuditData supplyAuditData, PrinterAuditData printerAuditData)
		{
			try
			{
				string printerSerialNumber = Convert.ToString(printerAuditData[AuditField.SerialNumber]);
				string description = Convert.ToString(supplyAuditData[AuditField.SupplyDescription]);
				string supplySerialNumber = Convert.ToString(supplyAuditData[AuditField.SupplySerialNumber]);
				// Either the SNMP serial's prefix or a known supply serial qualifies, but the
				// printer and supply serials must both be non-empty; any exception counts as no
				// match.
				if ((HasStuffedSerialPrefix(serialNumber) || IsKnownSerialNumber(description, supplySerialNumber)) && !String.IsNullOrEmpty(printerSerialNumber))
				{
					return !String.IsNullOrEmpty(supplySerialNumber);
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static bool HasStuffedSerialPrefix(string serialNumber)
		{
			if (serialNumber != null)
			{
				if (serialNumber.StartsWith(LB.A(334)))
				{
					return serialNumber.Length >= MB.A(504);
				}
			}
			return false;
		}

		private bool IsKnownSerialNumber(string description, string serialNumber)
		{
			try
			{
				long number = Convert.ToInt64(serialNumber);
				if (number.ToString(LB.A(341)).StartsWith(LB.A(344)) &&
					FindCapacityInfo(description) != null)
				{
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		private CartridgeCapacityInfo FindCapacityInfo(string description)
		{
			if (this.capacityInfos.ContainsKey(description))
			{
				return this.capacityInfos[description];
			}
			// When several keys are prefixes of the description, whichever comes first in
			// dictionary enumeration order wins.
			foreach (string key in this.capacityInfos.Keys)
			{
				if (description.StartsWith(key))
				{
					return this.capacityInfos[key];
				}
			}
			return null;
		}

		private int GetSccMaxCapacity(string serialNumber, PrinterAuditData supplyAuditData)
		{
			try
			{
				if (HasStuffedSerialPrefix(serialNumber))
				{
					// The trailing characters are mapped through characterMap, parsed in base
					// MB.A(532) and multiplied by MB.A(536); an unmapped character, too short a
					// serial or a bad digit throws into the logged fallback.
					string code = serialNumber.Substring(serialNumber.Length - MB.A(528));
					string decoded = DecodeCapacityCode(code);
					return Convert.ToInt32(decoded, MB.A(532)) * MB.A(536);
				}
				else
				{
					CartridgeCapacityInfo capacityInfo = FindCapacityInfo(Convert.ToString(supplyAuditData[AuditField.SupplyDescription]));
					if (capacityInfo != null)
					{
						return capacityInfo.StuffedCapacity;
					}
					return MB.A(544);
				}
			}
			catch (Exception)
			{
				log.Write(LB.A(351));
				return MB.A(548);
			}
		}

		private int GetMaxCapacity(PrinterAuditData supplyAuditData, int supplyIndex)
		{
			try
			{
				// Untracked supply types use the printer-reported max capacity; tracked ones need
				// a table entry, and a missing entry is logged with its description.
				if (!IsTrackedSupplyType(supplyIndex))
				{
					return (int)supplyAuditData[AuditField.SupplyMaxCapacity];
				}
				CartridgeCapacityInfo capacityInfo = FindCapacityInfo(Convert.ToString(supplyAuditData[AuditField.SupplyDescription]));
				if (capacityInfo != null)
				{
					return capacityInfo.Capacity;
				}
				log.Write(LB.A(426) + Convert.ToString(supplyAuditData[AuditField.SupplyDescription]));
				return MB.A(564);
			}
			catch (Exception)
			{
				log.Write(LB.A(513));
				return MB.A(568);
			}
		}

		private string DecodeCapacityCode(string code)
		{
			StringBuilder builder = new StringBuilder();
			char[] characters = code.ToCharArray();
			builder.Append(MapCharacter(characters[MB.A(572)].ToString()));
			builder.Append(MapCharacter(characters[MB.A(576)].ToString()));
			builder.Append(MapCharacter(characters[MB.A(580)].ToString()));
			return builder.ToString();
		}

		private string MapCharacter(string character)
		{
			if (this.characterMap.ContainsKey(character))
			{
				return this.characterMap[character];
			}
			throw new Exception(LB.A(580) + (character ?? LB.A(681)));
		}

		private Dictionary<string, string> CreateCharacterMap()
		{
			Dictionary<string, string> map = new Dictionary<string, string>();
			// Each pair added here is added again reversed below, so the map translates in both
			// directions.
			map.Add(LB.A(690), LB.A(693));
			map.Add(LB.A(696), LB.A(699));
			map.Add(LB.A(702), LB.A(705));
			map.Add(LB.A(708), LB.A(711));
			map.Add(LB.A(714), LB.A(717));
			map.Add(LB.A(720), LB.A(723));
			map.Add(LB.A(726), LB.A(729));
			map.Add(LB.A(732), LB.A(735));
			map.Add(LB.A(693), LB.A(690));
			map.Add(LB.A(699), LB.A(696));
			map.Add(LB.A(705), LB.A(702));
			map.Add(LB.A(711), LB.A(708));
			map.Add(LB.A(717), LB.A(714));
			map.Add(LB.A(723), LB.A(720));
			map.Add(LB.A(729), LB.A(726));
			map.Add(LB.A(735), LB.A(732));
			return map;
		}

		private Dictionary<string, CartridgeCapacityInfo> LoadCapacityInfos()
		{
			Dictionary<string, CartridgeCapacityInfo> infos = new Dictionary<string, CartridgeCapacityInfo>();
			try
			{
				Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(PrintingUtil), PrintingUtil.EmbeddedDataResourcePrefix + LB.A(738));
				StreamReader reader = new StreamReader(stream);
				try
				{
					int modelColumn = MB.A(584);
					int keyColumn = MB.A(588);
					int capacityColumn = MB.A(592);
					int stuffedCapacityColumn = MB.A(596);
					// The first line is read and discarded as a header.
					string line = reader.ReadLine();
					while ((line = reader.ReadLine()) != null)
					{
						try
						{
							string[] columns = line.Split(new char[] { (char)MB.A(608) });
							// Rows with any other column count, an empty required column, or a
							// capacity not above its threshold are skipped without a log entry.
							if (columns != null && columns.Length == MB.A(612))
							{
								string key = columns[keyColumn];
								string model = columns[modelColumn];
								string capacityText = columns[capacityColumn];
								string stuffedCapacityText = columns[stuffedCapacityColumn];
								if (!String.IsNullOrEmpty(key) && !String.IsNullOrEmpty(model) &&
									!String.IsNullOrEmpty(capacityText) && !String.IsNullOrEmpty(stuffedCapacityText))
								{
									int capacity;
									int stuffedCapacity;
									if ((capacity = Convert.ToInt32(capacityText)) > MB.A(624) &&
										(stuffedCapacity = Convert.ToInt32(stuffedCapacityText)) > MB.A(628))
									{
										// The first row for a key sets its capacities; later rows
										// with equal values only add their model, and conflicting
										// rows are logged and ignored.
										if (!infos.ContainsKey(key))
										{
											List<string> models = new List<string>();
											models.Add(model);
											infos.Add(key, new CartridgeCapacityInfo(models, capacity, stuffedCapacity));
										}
										else
										{
											CartridgeCapacityInfo info = infos[key];
											if (info.Capacity == capacity && info.StuffedCapacity == stuffedCapacity)
											{
												info.Models.Add(model);
											}
											else
											{
												log.Write(String.Format(LB.A(789), key, info.Capacity, capacity, info.StuffedCapacity, stuffedCapacity));
											}
										}
									}
								}
							}
						}
						catch (Exception ex)
						{
							log.Write(LB.A(1111) + line + LB.A(1234) + Convert.ToString(ex));
						}
					}
				}
				finally
				{
					if (reader != null)
					{
						reader.Close();
					}
				}
			}
			catch (Exception ex)
			{
				// A missing resource or a read failure is logged and leaves the table empty or
				// partial, so later lookups take their fallback paths.
				log.Write(LB.A(1237) + Convert.ToString(ex));
			}
			return infos;
		}
	}

	/// <summary>
	/// Holds the capacity and stuffed capacity for one description key, plus the models whose rows
	/// share them; LoadCapacityInfos appends to Models.
	/// </summary>
	internal class CartridgeCapacityInfo
	{
		private List<string> models;
		private int capacity;
		private int stuffedCapacity;

		public CartridgeCapacityInfo(List<string> models, int capacity, int stuffedCapacity)
		{
			this.models = models;
			this.capacity = capacity;
			this.stuffedCapacity = stuffedCapacity;
		}

		public List<string> Models
		{
			get
			{
				return this.models;
			}
			set
			{
				this.models = value;
			}
		}

		public int Capacity
		{
			get
			{
				return this.capacity;
			}
			set
			{
				this.capacity = value;
			}
		}

		public int StuffedCapacity
		{
			get
			{
				return this.stuffedCapacity;
			}
			set
			{
				this.stuffedCapacity = value;
			}
		}
	}
}
