/*
 * Holds one text per firmware component, attached unit and installed application of a device.
 * Every property is a plain string that stays null until set. Nothing is parsed or compared here,
 * so version order and format are left to the code that reads them.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class DeviceFirmware
    {
        /// <summary>
        /// Controller, engine, panel, scanner, network and fax port firmware of the main unit.
        /// </summary>
        public string BrowserFirmware { get; set; }

        public string EngineFirmware { get; set; }

        public string EnhancementPackage { get; set; }

        public string FaxFirmwarePort1 { get; set; }

        public string FaxFirmwarePort2 { get; set; }

        public string HyPasFirmware { get; set; }

        public string NicFirmware { get; set; }

        public string PanelFirmware { get; set; }

        public string ScannerFirmware { get; set; }

        public string SystemFirmware { get; set; }

        /// <summary>
        /// Further main-unit firmware: color, fax system, motor and high voltage.
        /// </summary>
        public string ColorFirmware1 { get; set; }

        public string ColorFirmware2 { get; set; }

        public string FaxSystemFirmware { get; set; }

        public string MotorFirmware { get; set; }

        public string HighVoltFirmware { get; set; }

        /// <summary>
        /// Firmware of attached units such as mailbox, finishers and feeders, with each model under
        /// its own property.
        /// </summary>
        public string Mailbox3000Firmware { get; set; }

        public string Finisher1000Firmware { get; set; }

        public string Finisher3000MainframeFirmware { get; set; }

        public string Feeder3000Firmware { get; set; }

        public string SleepFirmware { get; set; }

        /// <summary>
        /// Language and dictionary packs for the panel.
        /// </summary>
        public string PanelOptionalLanguageFirmware { get; set; }

        public string OptionalLanguagesFirmware { get; set; }

        public string PanelDictionaryFirmware { get; set; }

        public string Feeder500Firmware { get; set; }

        public string Finisher3000MiddleFirmware { get; set; }

        /// <summary>
        /// Color tables for copy, solution, document processors and further option firmware, up to
        /// the optional cassettes.
        /// </summary>
        public string ColorTable1ForCopyFirmware { get; set; }

        public string ColorTable2ForCopyFirmware { get; set; }

        public string SolutionFirmware { get; set; }

        public string DocumentProcessorFirmware { get; set; }

        public string DuplexDocumentProcessor { get; set; }

        public string Feeder500ExFirmware { get; set; }

        public string SubPanelFirmware { get; set; }

        public string OCRFirmware { get; set; }

        public string ECMFirmware { get; set; }

        public string Finisher300InnerFirmware { get; set; }

        public string FeederCommonFirmware { get; set; }

        public string Finisher10003000MainFirmware { get; set; }

        public string OptionalCassette2Firmware { get; set; }

        public string OptionalCassette3Firmware { get; set; }

        public string OptionalCassette4Firmware { get; set; }

        /// <summary>
        /// Controller package and platform entries, followed by one property per installed
        /// application.
        /// </summary>
        public string ControllerFirmwarePackage { get; set; }

        public string ProductLinePlatform { get; set; }

        public string ExtensionServicePlatform { get; set; }

        public string CommonBasicApp { get; set; }

        public string SystemSettingApp { get; set; }

        public string MaintenaceApp { get; set; }

        public string CopyApp { get; set; }

        public string PrintApp { get; set; }

        public string SendApp { get; set; }

        public string BoxApp { get; set; }

        public string FaxApp { get; set; }

        public string WebPageApp { get; set; }

        public string AUTHApp { get; set; }

        public string PanelControlSystemApp { get; set; }

        public string ServiceCooperationApp { get; set; }

        /// <summary>
        /// Package information and the two FromTable texts, kept as given.
        /// </summary>
        public string PackageVersionInfo { get; set; }

        public string FirmwareDetailsFromTable { get; set; }

        public string FirmwareFromTable { get; set; }
    }
}
