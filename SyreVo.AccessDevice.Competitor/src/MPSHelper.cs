/*
 * Translates the string status fields of an IMVDeviceStatus into enum values by comparing them
 * with enum member names. ToDeviceStatus maps to the domain DeviceStatus and checks DeviceStatus
 * before PrinterStatus, while ToMpsDeviceStatus maps back to MpsDeviceStatus. Both return a
 * fallback value for a null status or a string that matches nothing.
 */
using MpsMonitor.Mvl.Jalrovik.IMVPublicAsync;
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace SyreVo.AccessDevice.Competitor
{
    internal static class MPSHelper
    {
        /// <summary>
        /// Comparisons are exact, case-sensitive string equality with the enum names, and the first
        /// match wins, so a Ready device status returns READY even when the printer status reports
        /// sleep mode.
        /// </summary>
        public static DeviceStatus ToDeviceStatus(IMVDeviceStatus status)
        {
            if (status != null)
            {
                if (status.DeviceStatus == MpsDeviceStatus.Authentication.ToString())
                {
                    return DeviceStatus.AUTHENTICATION;
                }
                else if (status.DeviceStatus == MpsDeviceStatus.Ready.ToString())
                {
                    return DeviceStatus.READY;
                }
                else if (status.DeviceStatus == MpsDeviceStatus.Job.ToString())
                {
                    return DeviceStatus.JOB;
                }
                else if (status.DeviceStatus == MpsDeviceStatus.Sleep.ToString())
                {
                    return DeviceStatus.SLEEP;
                }
                else if (status.PrinterStatus == MpsPrinterStatus.PrinterSleepMode.ToString())
                {
                    return DeviceStatus.PRINTER_SLEEP;
                }
                else if (status.PrinterStatus == MpsPrinterStatus.PrinterScannerMode.ToString())
                {
                    return DeviceStatus.SCANNER_SLEEP;
                }
            }
            // Reached for a null status and for any pair of strings that matched no branch.
            return DeviceStatus.OTHER;
        }

        public static MpsDeviceStatus ToMpsDeviceStatus(IMVDeviceStatus status)
        {
            if (status != null)
            {
                if (status.DeviceStatus == MpsDeviceStatus.Ready.ToString())
                {
                    return MpsDeviceStatus.Ready;
                }
                else if (status.DeviceStatus == MpsDeviceStatus.Job.ToString())
                {
                    return MpsDeviceStatus.Job;
                }
                else if (status.DeviceStatus == MpsDeviceStatus.Sleep.ToString())
                {
                    return MpsDeviceStatus.Sleep;
                }
            }

            // A null status, or any device status other than Ready, Job or Sleep (including
            // Authentication itself), yields Authentication.
            return MpsDeviceStatus.Authentication;
        }
    }
}
