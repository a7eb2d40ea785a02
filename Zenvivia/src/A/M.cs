/*
 * Fills in and reconciles counter fields of a PrinterAuditData through a fixed sequence that the
 * interface method A.A runs on a single auditData object. First each AuditField group from the
 * static queue is completed, so a single absent member can be derived from the others. Next, sub
 * counts are deducted and selected readings are rounded. For models that MH.A matches, a counter
 * difference read over SNMP is then added, and finally three totals are balanced against their
 * parts. Every step reads and writes the same auditData, so each step sees the values the earlier
 * steps left, and a throw at any point ends the whole pass silently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenvivia.Printing;
namespace A {
	public sealed class M : A {
		/// <summary>
		/// Queue of AuditField arrays, filled once in the static constructor. A.A gets an
		/// enumerator over it from HH.A and passes each element to CompleteGroup.
		/// </summary>
		private static readonly Queue fieldGroups = AO.A();
		private Logger logger;
		/// <summary>
		/// Builds three groups of related fields, filling three, six and six slots, and hands each
		/// array to IH.A with the shared queue.
		/// </summary>
		static M() {
			Queue groups = fieldGroups;
			AuditField[] firstGroup = new AuditField[MB.A(5020)];
			firstGroup[MB.A(5024)] = (AuditField)(byte)MB.A(5028);
			firstGroup[MB.A(5032)] = (AuditField)(byte)MB.A(5036);
			firstGroup[MB.A(5040)] = (AuditField)(byte)MB.A(5044);
			IH.A(groups, firstGroup);
			Queue moreGroups = fieldGroups;
			AuditField[] secondGroup = new AuditField[MB.A(5048)];
			secondGroup[MB.A(5052)] = (AuditField)(byte)MB.A(5056);
			secondGroup[MB.A(5060)] = (AuditField)(byte)MB.A(5064);
			secondGroup[MB.A(5068)] = (AuditField)(byte)MB.A(5072);
			secondGroup[MB.A(5076)] = (AuditField)(byte)MB.A(5080);
			secondGroup[MB.A(5084)] = (AuditField)(byte)MB.A(5088);
			secondGroup[MB.A(5092)] = (AuditField)(byte)MB.A(5096);
			IH.A(moreGroups, secondGroup);
			AuditField[] thirdGroup = new AuditField[MB.A(4432)];
			thirdGroup[MB.A(4436)] = (AuditField)(byte)MB.A(4440);
			thirdGroup[MB.A(4444)] = (AuditField)(byte)MB.A(4448);
			thirdGroup[MB.A(4452)] = (AuditField)(byte)MB.A(4456);
			thirdGroup[MB.A(4460)] = (AuditField)(byte)MB.A(4464);
			thirdGroup[MB.A(4468)] = (AuditField)(byte)MB.A(4472);
			thirdGroup[MB.A(4476)] = (AuditField)(byte)MB.A(4480);
			IH.A(fieldGroups, thirdGroup);
		}

		internal M(Logger logger) {
			this.logger = logger;
		}

		/// <summary>
		/// Derives one missing member of a group from the others. Slot 0 is treated as the sum of
		/// the rest: when slot 0 is the missing one it becomes the sum of the others, and otherwise
		/// the missing slot becomes a chosen slot minus the sum of the others.
		/// </summary>
		private static void CompleteGroup(PrinterAuditData auditData, AuditField[] fields) {
			AuditField field;
			int missingIndex;
			uint missingCount;
			int zeroIndex;
			uint zeroCount;
			int i;
			object value;
			int sum, j, derived;
			AuditField[] checkedFields = fields;
			// If AC.A fails for any field in the group, the method returns before reading
			// anything, and the group is left exactly as it was.
			for (int k = MB.A(4360); k < checkedFields.Length; k += MB.A(4364)) {
				field = checkedFields[k];
				if (!AC.A(auditData, field)) {
					return;
				}
			}
			missingIndex = MB.A(4368);
			missingCount = (uint)MB.A(4372);
			zeroIndex = MB.A(4376);
			zeroCount = (uint)MB.A(4380);
			// Tallies null values and values that BO.A matches against a fixed constant. Each
			// index variable keeps only the last slot of its kind, so the derivation below is only
			// meaningful when a single slot of that kind exists.
			for (i = MB.A(4384); i < fields.Length; i += MB.A(4400)) {
				value = ZB.A(auditData, fields[i]);
				if (value == null) {
					missingIndex = i;
					missingCount += (uint)MB.A(4388);
				} else if (BO.A(value, (object)MB.A(4392))) {
					zeroIndex = i;
					zeroCount += (uint)MB.A(4396);
				}
			}
			// When no value is null, the matched slot stands in as the missing one, provided the
			// match count equals the fixed figure, so a matched value can be recomputed the same
			// way as an absent one.
			if (missingCount == 0u && (int)zeroCount == MB.A(4404)) {
				missingCount = zeroCount;
				missingIndex = zeroIndex;
			}
			// The loop adds up every slot except the missing one. The casts assume those slots
			// hold boxed ints; a null in any of them throws, and A.A swallows that.
			if ((int)missingCount == MB.A(4408)) {
				sum = MB.A(4412);
				for (j = MB.A(4416); j < fields.Length; j += MB.A(4420)) {
					if (j != missingIndex) {
						sum += (int)ZB.A(auditData, fields[j]);
					}
				}
				if (missingIndex == 0) {
					derived = sum;
				} else {
					derived = (int)ZB.A(auditData, fields[MB.A(4424)]) - sum;
				}
				// The derived value is written only when it is above the threshold, so a negative
				// or too small result leaves the slot as it was.
				if (derived > MB.A(4428)) {
					YB.A(auditData, fields[missingIndex], (object)derived);
				}
			}
		}

		/// <summary>
		/// Runs the whole pass. Any exception from any step is caught and discarded, so the changes
		/// made before the throw stay in auditData and the later steps do not run.
		/// </summary>
		void A.A(U session, string oidPrefix, PrinterAuditData auditData, int index, string model, string[] options, Dictionary<PrinterManager.RuntimeDataType, byte[]> runtimeData) {
			try {
				AuditField[] group;
				IEnumerator enumerator = HH.A(fieldGroups);
				try {
					while (RG.A(enumerator)) {
						group = (AuditField[])WG.A(enumerator);
						CompleteGroup(auditData, group);
					}
				} finally {
					// Hands the enumerator to GF.A when it implements IDisposable, even when
					// CompleteGroup throws part way through the queue.
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null) {
						GF.A(disposable);
					}
				}
				// The order matters. BalanceTotals runs last, so it compares totals against parts
				// after the groups, the deductions, the rounding and the counter difference have
				// all been applied.
				DeductSubCounts(auditData);
				NormalizeValues(auditData);
				ApplyCounterDifference(session, oidPrefix, auditData, model);
				BalanceTotals(auditData);
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Raises any of three totals that is below the sum of its parts, but only when DO.A
		/// accepts the current value together with those parts. The results are stored only if they
		/// agree with each other.
		/// </summary>
		private void BalanceTotals(PrinterAuditData auditData) {
			int total = EO.A(this, auditData, (AuditField)(byte)MB.A(4484));
			int totalPart1 = EO.A(this, auditData, (AuditField)(byte)MB.A(4488));
			int totalPart2 = EO.A(this, auditData, (AuditField)(byte)MB.A(4492));
			int totalPart3 = EO.A(this, auditData, (AuditField)(byte)MB.A(4496));
			int sharedPart = EO.A(this, auditData, (AuditField)(byte)MB.A(4500));
			int totalPart4 = EO.A(this, auditData, (AuditField)(byte)MB.A(4504));
			int firstSubtotal = EO.A(this, auditData, (AuditField)(byte)MB.A(4508));
			int firstPart2 = EO.A(this, auditData, (AuditField)(byte)MB.A(4512));
			int firstPart3 = EO.A(this, auditData, (AuditField)(byte)MB.A(4516));
			int firstPart4 = EO.A(this, auditData, (AuditField)(byte)MB.A(4520));
			int firstPart1 = EO.A(this, auditData, (AuditField)(byte)MB.A(4524));
			int secondSubtotal = EO.A(this, auditData, (AuditField)(byte)MB.A(4528));
			int secondPart2 = EO.A(this, auditData, (AuditField)(byte)MB.A(4532));
			int secondPart3 = EO.A(this, auditData, (AuditField)(byte)MB.A(4536));
			int secondPart4 = EO.A(this, auditData, (AuditField)(byte)MB.A(4540));
			int secondPart1 = EO.A(this, auditData, (AuditField)(byte)MB.A(4544));
			// sharedPart counts toward both the grand total and the first subtotal, but not toward
			// the second. For example, total parts of 10, 20, 0, 0 and a sharedPart of 5 give a
			// totalSum of 35.
			int totalSum = totalPart4 + totalPart1 + totalPart2 + totalPart3 + sharedPart;
			int firstSum = firstPart1 + firstPart2 + firstPart3 + firstPart4 + sharedPart;
			int secondSum = secondPart1 + secondPart2 + secondPart3 + secondPart4;
			if (total < totalSum) {
				int currentTotal = total;
				int[] totalParts = new int[MB.A(4548)];
				totalParts[MB.A(4552)] = totalPart1;
				totalParts[MB.A(4556)] = totalPart2;
				totalParts[MB.A(4560)] = totalPart3;
				totalParts[MB.A(4564)] = sharedPart;
				totalParts[MB.A(4568)] = totalPart4;
				// Only the local variable is raised here; nothing is written to auditData yet.
				if (DO.A(currentTotal, totalParts)) {
					total = totalSum;
				}
			}
			if (firstSubtotal < firstSum) {
				int currentFirst = firstSubtotal;
				int[] firstParts = new int[MB.A(4572)];
				firstParts[MB.A(4576)] = firstPart1;
				firstParts[MB.A(4580)] = firstPart2;
				firstParts[MB.A(4584)] = firstPart3;
				firstParts[MB.A(4588)] = firstPart4;
				firstParts[MB.A(4592)] = sharedPart;
				if (DO.A(currentFirst, firstParts)) {
					firstSubtotal = firstSum;
				}
			}
			if (secondSubtotal < secondSum) {
				int currentSecond = secondSubtotal;
				int[] secondParts = new int[MB.A(4596)];
				secondParts[MB.A(4600)] = secondPart1;
				secondParts[MB.A(4604)] = secondPart2;
				secondParts[MB.A(4608)] = secondPart3;
				secondParts[MB.A(4612)] = secondPart4;
				if (DO.A(currentSecond, secondParts)) {
					secondSubtotal = secondSum;
				}
			}
			// All three values are written only when the total equals the sum of the two
			// subtotals. If it does not, nothing is stored, including any raised values.
			if (total == firstSubtotal + secondSubtotal) {
				CO.A(this, auditData, (AuditField)(byte)MB.A(4616), total);
				CO.A(this, auditData, (AuditField)(byte)MB.A(4620), firstSubtotal);
				CO.A(this, auditData, (AuditField)(byte)MB.A(4624), secondSubtotal);
			}
		}

		protected int getValue(PrinterAuditData auditData, AuditField field) {
			// ZB.A is called twice. A null result is replaced by the fallback from MB.A, so a
			// caller always gets an int.
			return (int)(ZB.A(auditData, field) != null ? ZB.A(auditData, field) : (object)MB.A(4704));
		}

		protected void setValue(PrinterAuditData auditData, AuditField field, int value) {
			// A zero is not written into a field whose ZB.A value is null, so that field stays
			// null. A nonzero value, or any value for a non-null field, goes to YB.A.
			if (ZB.A(auditData, field) == null && value == 0) {
				return;
			}
			YB.A(auditData, field, (object)value);
		}

		/// <summary>
		/// Subtracts the summed sub counts from one field's value, but only when a nested chain of
		/// AC.A and ZB.A checks on several fields all holds. If any check in the chain fails,
		/// auditData is not changed.
		/// </summary>
		private static void DeductSubCounts(PrinterAuditData auditData) {
			AuditField[] subFields;
			int subSum;
			AuditField field;
			AuditField[] fields = new AuditField[MB.A(4708)];
			fields[MB.A(4712)] = (AuditField)(byte)MB.A(4716);
			fields[MB.A(4720)] = (AuditField)(byte)MB.A(4724);
			fields[MB.A(4728)] = (AuditField)(byte)MB.A(4732);
			fields[MB.A(4736)] = (AuditField)(byte)MB.A(4740);
			subFields = fields;
			if (AC.A(auditData, (AuditField)(byte)MB.A(4744))) {
				if (AC.A(auditData, (AuditField)(byte)MB.A(4748))) {
					if (AC.A(auditData, (AuditField)(byte)MB.A(4752)) || AC.A(auditData, (AuditField)(byte)MB.A(4756))) {
						if (ZB.A(auditData, (AuditField)(byte)MB.A(4760)) == null) {
							if (ZB.A(auditData, (AuditField)(byte)MB.A(4764)) != null) {
								// The && operators bind tighter than ||, so the condition holds
								// when either one of the two fields is non-null and at or above
								// its threshold.
								if (ZB.A(auditData, (AuditField)(byte)MB.A(4768)) != null && (int)ZB.A(auditData, (AuditField)(byte)MB.A(4772)) >= MB.A(4776) || ZB.A(auditData, (AuditField)(byte)MB.A(4780)) != null && (int)ZB.A(auditData, (AuditField)(byte)MB.A(4784)) >= MB.A(4788)) {
									subSum = MB.A(4792);
									AuditField[] list = subFields;
									// A sub field that passes AC.A and whose value is below the
									// threshold is nulled and excluded from subSum. Only the
									// values at or above the threshold are summed.
									for (int i = MB.A(4796); i < list.Length; i += MB.A(4804)) {
										field = list[i];
										if (AC.A(auditData, field) && ZB.A(auditData, field) != null) {
											if (ZB.A(auditData, field) != null) {
												if ((int)ZB.A(auditData, field) >= MB.A(4800)) {
													subSum += (int)ZB.A(auditData, field);
													continue;
												}
											}
											YB.A(auditData, field, null);
										}
									}
									// The remainder is written unconditionally. If it then reads
									// below the threshold, the field is set back to null rather
									// than kept negative or too small.
									YB.A(auditData, (AuditField)(byte)MB.A(4808), (object)((int)ZB.A(auditData, (AuditField)(byte)MB.A(4812)) - subSum));
									if ((int)ZB.A(auditData, (AuditField)(byte)MB.A(4816)) < MB.A(4820)) {
										YB.A(auditData, (AuditField)(byte)MB.A(4824), null);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Each field is rewritten through PrintingUtil.RoundReading only when AC.A holds and the field has a
		/// value. Absent values stay absent.
		/// </summary>
		private static void NormalizeValues(PrinterAuditData auditData) {
			// Each of the ten blocks checks, reads and writes its field through separate MB.A
			// calls, so the field being rounded is fixed independently in each place.
			if (AC.A(auditData, (AuditField)(byte)MB.A(4828))) {
				if (ZB.A(auditData, (AuditField)(byte)MB.A(4832)) != null) {
					YB.A(auditData, (AuditField)(byte)MB.A(4836), PrintingUtil.RoundReading(ZB.A(auditData, (AuditField)(byte)MB.A(4840))));
				}
			}
			if (AC.A(auditData, (AuditField)(byte)MB.A(4844))) {
				if (ZB.A(auditData, (AuditField)(byte)MB.A(4848)) != null) {
					YB.A(auditData, (AuditField)(byte)MB.A(4852), PrintingUtil.RoundReading(ZB.A(auditData, (AuditField)(byte)MB.A(4856))));
				}
			}
			if (AC.A(auditData, (AuditField)(byte)MB.A(4860))) {
				if (ZB.A(auditData, (AuditField)(byte)MB.A(4864)) != null) {
					YB.A(auditData, (AuditField)(byte)MB.A(4868), PrintingUtil.RoundReading(ZB.A(auditData, (AuditField)(byte)MB.A(4872))));
				}
			}
			if (AC.A(auditData, (AuditField)(byte)MB.A(4876))) {
				if (ZB.A(auditData, (AuditField)(byte)MB.A(4880)) != null) {
					YB.A(auditData, (AuditField)(byte)MB.A(4884), PrintingUtil.RoundReading(ZB.A(auditData, (AuditField)(byte)MB.A(4888))));
				}
			}
			if (AC.A(auditData, (AuditField)(byte)MB.A(4892)) && ZB.A(auditData, (AuditField)(byte)MB.A(4896)) != null) {
				YB.A(auditData, (AuditField)(byte)MB.A(4900), PrintingUtil.RoundReading(ZB.A(auditData, (AuditField)(byte)MB.A(4904))));
			}
			if (AC.A(auditData, (AuditField)(byte)MB.A(4908))) {
				if (ZB.A(auditData, (AuditField)(byte)MB.A(4912)) != null) {
					YB.A(auditData, (AuditField)(byte)MB.A(4916), PrintingUtil.RoundReading(ZB.A(auditData, (AuditField)(byte)MB.A(4920))));
				}
			}
			if (AC.A(auditData, (AuditField)(byte)MB.A(4924))) {
				if (ZB.A(auditData, (AuditField)(byte)MB.A(4928)) != null) {
					YB.A(auditData, (AuditField)(byte)MB.A(4932), PrintingUtil.RoundReading(ZB.A(auditData, (AuditField)(byte)MB.A(4936))));
				}
			}
			if (AC.A(auditData, (AuditField)(byte)MB.A(4940))) {
				if (ZB.A(auditData, (AuditField)(byte)MB.A(4944)) != null) {
					YB.A(auditData, (AuditField)(byte)MB.A(4948), PrintingUtil.RoundReading(ZB.A(auditData, (AuditField)(byte)MB.A(4952))));
				}
			}
			if (AC.A(auditData, (AuditField)(byte)MB.A(4956))) {
				if (ZB.A(auditData, (AuditField)(byte)MB.A(4960)) != null) {
					YB.A(auditData, (AuditField)(byte)MB.A(4964), PrintingUtil.RoundReading(ZB.A(auditData, (AuditField)(byte)MB.A(4968))));
				}
			}
			if (AC.A(auditData, (AuditField)(byte)MB.A(4972))) {
				if (ZB.A(auditData, (AuditField)(byte)MB.A(4976)) != null) {
					YB.A(auditData, (AuditField)(byte)MB.A(4980), PrintingUtil.RoundReading(ZB.A(auditData, (AuditField)(byte)MB.A(4984))));
				}
			}
		}

		/// <summary>
		/// Adds the excess of the SNMP reading over the stored counter to four fields. Nothing
		/// changes when the model does not match, when either value is null, or when the difference
		/// is not above the threshold.
		/// </summary>
		private void ApplyCounterDifference(U session, string oidPrefix, PrinterAuditData auditData, string model) {
			string oidSuffix = LB.A(5262);
			if (MH.A(model, LB.A(5317))) {
				object reported = ReadSnmpValue(session, oidPrefix, (AuditField)(byte)MB.A(4988), oidSuffix);
				if (reported != null) {
					if (ZB.A(auditData, (AuditField)(byte)MB.A(4992)) != null) {
						// For example, a reported value of 1050 against a stored value of 1000
						// gives a difference of 50, which is then passed to AddToField for each of
						// the four fields.
						int difference = (int)reported - (int)ZB.A(auditData, (AuditField)(byte)MB.A(4996));
						if (difference > MB.A(5000)) {
							AddToField(auditData, difference, (AuditField)(byte)MB.A(5004));
							AddToField(auditData, difference, (AuditField)(byte)MB.A(5008));
							AddToField(auditData, difference, (AuditField)(byte)MB.A(5012));
							AddToField(auditData, difference, (AuditField)(byte)MB.A(5016));
						}
					}
				}
			}
		}

		/// <summary>
		/// Skips any field that fails AC.A. A null field takes the amount as its value, and a
		/// non-null field has the amount added, so 100 plus 7 becomes 107.
		/// </summary>
		private void AddToField(PrinterAuditData auditData, int amount, AuditField field) {
			if (!AC.A(auditData, field)) {
				return;
			}
			if (ZB.A(auditData, field) != null) {
				YB.A(auditData, field, (object)((int)ZB.A(auditData, field) + amount));
				return;
			}
			YB.A(auditData, field, (object)amount);
		}

		private object ReadSnmpValue(U session, string oidPrefix, AuditField field, string oidSuffix) {
			object value = null;
			// LD.A and DC.A run outside the try, so a failure while reading propagates to A.A's
			// catch, whereas a failure during conversion only yields null.
			SnmpVariableWrapper variable = LD.A(session, DC.A(oidPrefix, oidSuffix));
			try {
				// The target type is taken from FieldTypes at the field's position in Values, so
				// the two arrays must stay parallel. A field missing from Values gives an index of
				// -1, and the resulting out-of-range exception is caught, so the method returns
				// null.
				value = PrintingUtil.ConvertTo(ID.A(variable), PrinterAuditData.FieldTypes[Array.IndexOf<AuditField>(PrinterAuditData.Values, field)]);
			} catch {
			}
			return value;
		}
	}
}
