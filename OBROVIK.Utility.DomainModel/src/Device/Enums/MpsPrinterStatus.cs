/*
 * Two printer states numbered 0 and 1 implicitly; PrinterSleepMode is the default.
 */
namespace OBROVIK.Utility.DomainModel.Device.Enums
{
    public enum MpsPrinterStatus
    {
        PrinterSleepMode,
        PrinterScannerMode
    }
}
