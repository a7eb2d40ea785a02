using System;
using System.Collections.Generic;
using System.Text;
using Zenvivia.Printing;
using System.Xml.Serialization;
using System.Globalization;
using BriroVan.Engine.Engine;

namespace BriroVan.Engine.Data {
    /// <summary>
    /// Device Properties collected from a device
    /// </summary>
	[Serializable]
	public class ZENVIVIADevice {
        /// <summary>
        /// If the device is a color device
        /// </summary>
        public bool ColorCapable;

        /// <summary>
        /// The Manufacturer of the device
        /// </summary>
        public String Manufacturer = String.Empty;

        /// <summary>
        /// The Model of the device including full name
        /// </summary>
        public String Model = String.Empty;

        /// <summary>
        /// The Serial Number of the device
        /// </summary>
        public String SerialNumber = String.Empty;

        /// <summary>
        /// The MAC Address of the device
        /// </summary>
        public String MacAddress = String.Empty;

        /// <summary>
        /// The IP Address of the device
        /// </summary>
        public String IPAddress = String.Empty;

        /// <summary>
        /// The Local ID of the device 
        /// </summary>
        public String LocalID = String.Empty;

        /// <summary>
        /// The installed memory of the device
        /// </summary>
        public Int32 InstalledMemory;

        /// <summary>
        /// The HostName of the device
        /// </summary>
        public String HostName = String.Empty;

        /// <summary>
        /// The Assets Number of the device
        /// </summary>
        public String AssetNumber = String.Empty;

        /// <summary>
        /// The location of the device
        /// </summary>
        public String Location = String.Empty;

        /// <summary>
        /// The Description of the device
        /// </summary>
        public String Description = String.Empty;

        /// <summary>
        /// The first Firmware Version of the device
        /// </summary>
        public String FirmwareVersion = String.Empty;


        /// <summary>
        /// The Service Contact of the device
        /// </summary>
        public String ServiceContact = String.Empty;

        /// <summary>
        /// The second Firmware Version of the device
        /// </summary>
        public String FirmwareVersion2 = String.Empty;

        /// <summary>
        /// The third Firmware Version of the device
        /// </summary>
        public String FirmwareVersion3 = String.Empty;

        /// <summary>
        /// The fourth Firmware Version of the device
        /// </summary>
        public String FirmwareVersion4 = String.Empty;

        /// <summary>
        /// The Installation Date of the device
        /// </summary>
        public DateTime InstallationDate;

        /// <summary>
        /// The device's Current Meters
        /// </summary>
        public List<ZENVIVIAMeter> ZENVIVIAMeters = new List<ZENVIVIAMeter>();

        /// <summary>
        /// The device's Current Coverages
        /// </summary>
        public List<ZENVIVIACoverage> ZENVIVIACoverages = new List<ZENVIVIACoverage>();

        /// <summary>
        /// The device's Current Supplies
        /// </summary>
        public List<ZENVIVIASupply> ZENVIVIASupplies = new List<ZENVIVIASupply>();

        /// <summary>
        /// The device's Current DeviceStatus
        /// </summary>
        [XmlElement("DeviceStatus", IsNullable = true)]
        public ZENVIVIADeviceStatus DeviceStatus;

        /// <summary>
        /// The device's ZENVIVIAAlertEntries
        /// </summary>
        public List<ZENVIVIAAlertEntry> ZENVIVIAAlertEntries = new List<ZENVIVIAAlertEntry>();

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ZENVIVIADevice() { }

        /// <summary>
        /// Collects more properties and stores them in this ZENVIVIADevice
        /// </summary>
        /// <param name="varPrinterAudit">PrintingAudit which has collected the pages</param>
        /// <param name="collectionDate">The date within which this ZENVIVIADataCollection is valid</param>
		internal void PopulateZENVIVIADeviceProperties(PrinterAuditData varPrinterAudit, DateTime collectionDate) {
            // Holds the result of the status population below. The status is kept only when that
            // call returns true.
            bool noDeviceStatus = true;
            DateTime OutDateTime;
            //Populate the Properties defined in ZENVIVIAAuditData if any
            ZENVIVIAAuditData.PopulateZENVIVIAAuditDataProperties(this, varPrinterAudit);

            //Unfortunately, these are not handled within ZENVIVIAAuditData.PopulateZENVIVIAAuditDataProperties()
            if (varPrinterAudit.Exists(AuditField.PrinterIPAddress)) {
				// These assignments run after the reflection copy, so they override any value it
				// set for the same members.
				if (varPrinterAudit.Get(AuditField.PrinterIPAddress) != null) {
					this.IPAddress = Convert.ToString(varPrinterAudit.Get(AuditField.PrinterIPAddress));
				}
			}
			if (varPrinterAudit.Exists(AuditField.InstallationDate)) {
				if (varPrinterAudit.Get(AuditField.InstallationDate) != null) {
					// A DateTime.MinValue reading counts as no date. That, or text that
					// DateTime.TryParse rejects under the current culture, leaves InstallationDate
					// unchanged.
					if (!DateTime.MinValue.Equals(varPrinterAudit.Get(AuditField.InstallationDate))) {
						if (DateTime.TryParse(Convert.ToString(varPrinterAudit.Get(AuditField.InstallationDate)), out OutDateTime)) {
							this.InstallationDate = OutDateTime;
						}
					}
				}
			}
			if (varPrinterAudit.Exists(AuditField.PrinterIsColor)) {
				if (varPrinterAudit.Get(AuditField.PrinterIsColor) != null) {
					// The cast throws if the value is not a Boolean. Only true is written, so a
					// false reading never clears a value set earlier.
					if (((Boolean)varPrinterAudit.Get(AuditField.PrinterIsColor)) == true) {
						this.ColorCapable = (Boolean)varPrinterAudit.Get(AuditField.PrinterIsColor);
					}
				}
			}
			// The status is created and filled before the meter loop and before supplies and
			// alerts. It is discarded only at the end of this method.
			this.DeviceStatus = new ZENVIVIADeviceStatus();
			noDeviceStatus = this.DeviceStatus.Parse(varPrinterAudit, collectionDate);
			foreach (AuditField vParameter in varPrinterAudit.Fields) {
				String parameterText = Enum.GetName(typeof(AuditField), vParameter);
				String meterAbbr = String.Empty;
				String coverageAbbr = String.Empty;
				// A field whose name is in both ZENVIVIAMeterNames and ZENVIVIACoverageNames is
				// recorded only as a meter, because the meter branch is tested first below.
				if (Enum.IsDefined(typeof(ZENVIVIAMeterNames), parameterText)) {
					ZENVIVIAMeterNames currentZENVIVIAMeter = (ZENVIVIAMeterNames)Enum.Parse(typeof(ZENVIVIAMeterNames), parameterText);
					meterAbbr = currentZENVIVIAMeter.ToString();
				}
				if (Enum.IsDefined(typeof(ZENVIVIACoverageNames), parameterText)) {
					ZENVIVIACoverageNames currentZENVIVIACoverage = (ZENVIVIACoverageNames)Enum.Parse(typeof(ZENVIVIACoverageNames), parameterText);
					coverageAbbr = currentZENVIVIACoverage.ToString();
				}
				// A null value becomes an empty string, which Double.TryParse rejects. The field
				// then yields an entry only if ZENVIVIAUtil.ConvertToDouble accepts it.
				String vValue = varPrinterAudit.Get(vParameter) != null ? Convert.ToString(varPrinterAudit.Get(vParameter)) : String.Empty;
                NumberFormatInfo nf = ZENVIVIAUtil.GetNumberFormatInfo();
                // The separator adjustment applies only to meter and coverage fields. The version
                // and X-printer branches below parse without it.
                if (!String.IsNullOrEmpty(meterAbbr) || !String.IsNullOrEmpty(coverageAbbr)) {
                    // Starts from the decimal separator of the culture named by
                    // ZENVIVIAUtil.GetCurrentCultureInfo. The checks below may switch it based on
                    // where the other mark occurs in the text.
                    CultureInfo ci = CultureInfo.GetCultureInfo(ZENVIVIAUtil.GetCurrentCultureInfo());
                    nf.NumberDecimalSeparator = ci.NumberFormat.NumberDecimalSeparator;
                    if (ci.NumberFormat.NumberDecimalSeparator.Equals(ZENVIVIAConst.DECIMAL) && vValue.IndexOf(ZENVIVIAConst.DECIMAL) <= ZENVIVIAConst.NEGATIVE_INT) {
                        if (vValue.LastIndexOf(ZENVIVIAConst.COMMA) > ZENVIVIAConst.NEGATIVE_INT) {
                            nf.NumberDecimalSeparator = ZENVIVIAConst.COMMA;
                        }
                    } else if (ci.NumberFormat.NumberDecimalSeparator.Equals(ZENVIVIAConst.COMMA)) {
                        if (vValue.IndexOf(ZENVIVIAConst.COMMA) <= ZENVIVIAConst.NEGATIVE_INT && vValue.LastIndexOf(ZENVIVIAConst.DECIMAL) > ZENVIVIAConst.NEGATIVE_INT) {
                            nf.NumberDecimalSeparator = ZENVIVIAConst.DECIMAL;
                        }
                    }
                }
                if (!String.IsNullOrEmpty(meterAbbr)) {
					Double vMeter = 0.0;
					// NumberStyles.Number accepts thousands separators and a leading or trailing
					// sign, but no exponent. When both parses fail, no meter is added for this
					// field and nothing is logged.
					if (Double.TryParse(vValue, NumberStyles.Number, nf, out vMeter)) {
						this.ZENVIVIAMeters.Add(new ZENVIVIAMeter(collectionDate, (ZENVIVIAMeterNames)Enum.Parse(typeof(ZENVIVIAMeterNames), meterAbbr), vMeter));
					} else if (ZENVIVIAUtil.ConvertToDouble(vValue, ref vMeter)) {
						this.ZENVIVIAMeters.Add(new ZENVIVIAMeter(collectionDate, (ZENVIVIAMeterNames)Enum.Parse(typeof(ZENVIVIAMeterNames), meterAbbr), vMeter));
					}
				} else if (!String.IsNullOrEmpty(coverageAbbr)) {
					Double vCoverage = 0.0;
					if (Double.TryParse(vValue, NumberStyles.Number, nf, out vCoverage)) {
						this.ZENVIVIACoverages.Add(new ZENVIVIACoverage(collectionDate, (ZENVIVIACoverageNames)Enum.Parse(typeof(ZENVIVIACoverageNames), coverageAbbr), vCoverage));
					} else if (ZENVIVIAUtil.ConvertToDouble(vValue, ref vCoverage)) {
						this.ZENVIVIACoverages.Add(new ZENVIVIACoverage(collectionDate, (ZENVIVIACoverageNames)Enum.Parse(typeof(ZENVIVIACoverageNames), coverageAbbr), vCoverage));
					}
                } else if (vParameter == AuditField.PrinterF1Version || vParameter == AuditField.PrinterF3Version || vParameter == AuditField.PrinterF4Version) {
					Double vF = 0.0;
					// Unlike the other branches, this uses NumberStyles.Float, which accepts an
					// exponent but rejects thousands separators.
					if (Double.TryParse(vValue, NumberStyles.Float, nf, out vF)) {
						// The cast keeps the AuditField's numeric value. The meter gets whichever
						// ZENVIVIAMeterNames member has that number, not a match by name as above.
						this.ZENVIVIAMeters.Add(new ZENVIVIAMeter(collectionDate, (ZENVIVIAMeterNames)vParameter, vF));
					} else if (ZENVIVIAUtil.ConvertToDouble(vValue, ref vF)) {
						this.ZENVIVIAMeters.Add(new ZENVIVIAMeter(collectionDate, (ZENVIVIAMeterNames)vParameter, vF));
					}
				} else if (vParameter == AuditField.XPrinterNumber || vParameter == AuditField.XPrinterCaliber) {
					Double vX = 0.0;
					if (Double.TryParse(vValue, NumberStyles.Number, nf, out vX)) {
						// As above, the meter name comes from the AuditField's numeric value, not
						// its name.
						this.ZENVIVIAMeters.Add(new ZENVIVIAMeter(collectionDate, (ZENVIVIAMeterNames)vParameter, vX));
					} else if (ZENVIVIAUtil.ConvertToDouble(vValue, ref vX)) {
						this.ZENVIVIAMeters.Add(new ZENVIVIAMeter(collectionDate, (ZENVIVIAMeterNames)vParameter, vX));
                    }
                }
			}
            // Adding Consumable Information			
			foreach (AuditGroup vType in varPrinterAudit.Groups.Keys) {
				// A consumable entry is skipped when its PrinterConsumable value is null. Supplies
				// are appended in the order the group yields them.
				if (vType == AuditGroup.PrinterConsumable) {
					foreach (PrinterAuditData vData in varPrinterAudit.Groups[vType]) {
						if (vData.Get(AuditField.PrinterConsumable) != null) {
							ZENVIVIASupply vSupply = new ZENVIVIASupply();
							vSupply.Parse(vData, collectionDate);
							this.ZENVIVIASupplies.Add(vSupply);
						}
					}
				}
				// An alert entry is skipped when its PrinterAlert value is null.
				if (vType == AuditGroup.PrinterAlert) {
					foreach (PrinterAuditData vData in varPrinterAudit.Groups[vType]) {
						if (vData.Get(AuditField.PrinterAlert) != null) {
							ZENVIVIAAlertEntry vAlertEntry = new ZENVIVIAAlertEntry();
							vAlertEntry.Parse(vData, collectionDate);
							this.ZENVIVIAAlertEntries.Add(vAlertEntry);
						}
					}
				}
			}
			// A false result from status population leaves DeviceStatus null. With IsNullable, the
			// serializer then writes DeviceStatus as an element marked xsi:nil rather than
			// omitting it.
			if (!noDeviceStatus) {
				this.DeviceStatus = null;
			}
		}
	}
}
