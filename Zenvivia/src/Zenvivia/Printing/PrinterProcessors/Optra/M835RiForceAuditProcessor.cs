/*
 * Rewrites a printer audit's copy and impression totals as sums of their per-size counts, but only
 * after confirming the runtime data holds page counters and configuration text naming the expected
 * model. Process validates first and returns on any failure, so UpdatePageCount only sees
 * validated printers, and the audit object is changed in place.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zenvivia.Printing;
using NetToolWorks.Snmp;
using Zenvivia.Printing.PrinterProcessors.StuffedCartridges;

namespace Zenvivia.Printing.PrinterProcessors.Optra
{
	internal sealed class M835RiForceAuditProcessor : IPrinterAuditProcessor
	{
		Logger log;

		internal M835RiForceAuditProcessor(Logger log)
		{
			this.log = log;
		}

		/// <summary>
		/// Only runtimeData and originalPrintEvent are read here.
		/// </summary>
		void IPrinterAuditProcessor.Process(
			PrinterConfigurationData configurationData,
			string ipAddress,
			PrinterAuditData originalPrintEvent,
			int sequenceId,
			string serialNumberAsReportedByPrinter,
			string[] printerSpecificDataNames,
			Dictionary<PrinterManager.RuntimeDataType, byte[]> runtimeData)
		{
			//if we didn't get the specific printer data that we need then return
			if (!ValidatePrinterSpecificData(runtimeData))
				return;

			this.log.Write(Resources.KeyValid);

			UpdatePageCount(originalPrintEvent);
		}

		/// <summary>
		/// Recalculates the total copies and total impressions audits based on the
		/// copies for small, medium, and large.
		/// </summary>
		private void UpdatePageCount(PrinterAuditData auditData)
		{
			// All three support flags are needed; if any is missing, both totals stay as the
			// printer reported them.
			if (auditData != null)
			{
				if (auditData.Supports(AuditField.OEM))
				{
					if (auditData.Supports(AuditField.SIA))
					{
						if (auditData.Supports(AuditField.Model))
						{
							// Null per-size counts add zero, e.g. small 10, medium 5 and large
							// null give 15.
							int totalCopies = (auditData[AuditField.CopiesForSmall] != null ? (int)auditData[AuditField.CopiesForSmall] : 0) +
								(auditData[AuditField.CopiesForMedium] != null ? (int)auditData[AuditField.CopiesForMedium] : 0) +
								(auditData[AuditField.CopiesForLarge] != null ? (int)auditData[AuditField.CopiesForLarge] : 0);

							// A total is overwritten only when one was reported and it differs, so
							// a stored 20 becomes 15 but a missing total is never added.
							if (null != auditData[AuditField.CopiesTotalCount] && totalCopies != (int)auditData[AuditField.CopiesTotalCount])
							{
								auditData[AuditField.CopiesTotalCount] = totalCopies;
							}

							int totalImps = (auditData[AuditField.ImpressionsDuplexSmall] != null ? (int)auditData[AuditField.ImpressionsDuplexSmall] : 0) +
								(auditData[AuditField.ImpressionsInterSmall] != null ? (int)auditData[AuditField.ImpressionsInterSmall] : 0) +
								(auditData[AuditField.ImpressionsSimplexSmall] != null ? (int)auditData[AuditField.ImpressionsSimplexSmall] : 0);

							if (null != auditData[AuditField.ImpsTotalCount] && totalImps != (int)auditData[AuditField.ImpsTotalCount])
							{
								auditData[AuditField.ImpsTotalCount] = totalImps;
							}
						}
					}
				}
			}
		}

		private bool ValidatePrinterSpecificData(Dictionary<PrinterManager.RuntimeDataType, byte[]> runtimeData)
		{
			try
			{
				if (runtimeData != null)
				{
					if (runtimeData.ContainsKey(PrinterManager.RuntimeDataType.PageCounters))
					{
						// A missing configuration key makes this indexer throw
						// KeyNotFoundException, which the catch below turns into a logged false.
						if (runtimeData[PrinterManager.RuntimeDataType.PrinterConfiguration] != null)
						{
							string fulldata = Encoding.ASCII.GetString(runtimeData[PrinterManager.RuntimeDataType.PrinterConfiguration]);

							// The decoded text is trimmed and upper-cased first, so the model
							// resource matches anywhere in it whatever casing the printer used.
							if (fulldata.Trim().ToUpper().Contains(Resources.MODEL_M835_DN))
								return (true);

							return (false);
						}
					}
				}

				return false;
			}
			catch (Exception e)
			{
				Logger.Write(Resources.PageCounterData, String.Format(Resources.ReadMessage + e));
				return (false);
			}
		}
	}
}
