using System;
using System.Collections.Generic;
using Zenvivia.Printing;
using System.Reflection;
using System.Xml.Serialization;
using BriroVan.Engine.Engine;

namespace BriroVan.Engine.Data {
    /// <summary>
    /// Dynamic container for Fleet Managment data
    /// </summary>
	[Serializable]
	public class ZENVIVIAAuditData {
        /// <summary>
        /// The version of the audit data format
        /// </summary>
        [XmlAttribute]
        public String Version;

        /// <summary>
        /// The version of the engine becomes an attribute when set
        /// </summary>
        [XmlAttribute]
        public String EngineVersion;

        /// <summary>
        /// Non-fatal errors encountered during data collections are stored in this var.
        /// </summary>
        public DataCollectionErrors ErrorCode;

        /// <summary>
        /// Additional Information returned in the case of a data collection error
        /// </summary>
        public String ErrorDetails;

        /// <summary>
        /// Collection of ZENVIVIADevices queried.
        /// </summary>
        public List<ZENVIVIADevice> Devices;

        /// <summary>
        /// Empty ZENVIVIAAuditata constructor
        /// </summary>
        public ZENVIVIAAuditData() {
            // Both versions are written as XML attributes. EngineVersion is the assembly version
            // of the assembly that holds PrinterManager.
            Version = ZENVIVIAConst.ZENVIVIA_VERSION.ToString();
            EngineVersion = typeof(Zenvivia.Printing.PrinterManager).Assembly.GetName().Version.ToString();
            ErrorDetails = String.Empty;
			Devices = new List<ZENVIVIADevice>();
		}

		/// <summary>
		/// Copies the collected values onto the matching fields or properties of the given object
		/// </summary>
		/// <param name="logicObject">An object representing the real type holding a variable</param>
		/// <param name="varPrinterAudit">Printing audit which has collected the pages</param>
		internal static void PopulateZENVIVIAAuditDataProperties(object logicObject, PrinterAuditData varPrinterAudit) {
			// Walks every AuditField in PrinterAuditData.Values, so each one is checked for
			// presence in this audit. Absent or null values leave the target untouched.
			foreach (AuditField vParameter in PrinterAuditData.Values) {
				if (varPrinterAudit.Exists(vParameter) && varPrinterAudit.Get(vParameter) != null) {
					String vParameterText = Enum.GetName(typeof(AuditField), vParameter);
					// Enum.GetName returns null for a value with no named member. Such a value is
					// logged and skipped.
					if (String.IsNullOrEmpty(vParameterText)) {
						ZENVIVIAConst.ZENVIVIALogger.Error("INVALID PRINTING AUDIT MIB DEFINED, AuditField: " + vParameter + " , Type: " + varPrinterAudit.Get(vParameter) + ".");
					} else {
						// Matching is by exact, case-sensitive name and finds public fields only.
						// Conversion or assignment failures are swallowed and leave the member's
						// previous value.
						FieldInfo vField = logicObject.GetType().GetField(vParameterText);
						if (vField != null) {
							try {
								Object value = null;
								value = PrintingUtil.ConvertTo(varPrinterAudit.Get(vParameter), vField.FieldType);
								vField.SetValue(logicObject, value);
							} catch { }
						} else {
							// Properties are tried only when no field has the name. Read-only
							// properties are skipped.
							PropertyInfo vProperty = logicObject.GetType().GetProperty(vParameterText);
							if (vProperty != null) {
								if (vProperty.CanWrite) {
									try {
										Object value = null;
										value = PrintingUtil.ConvertTo(varPrinterAudit.Get(vParameter), vProperty.PropertyType);
										vProperty.SetValue(logicObject, value, null);
									} catch { }
								}
							}
						}
					}
				}
			}
		}
	}
}
