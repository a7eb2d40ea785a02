/*
 * Answers questions about one device from device data that is loaded lazily: the first call that
 * reads the data triggers the load, and every later call uses the same object. GetProperty turns a
 * property id into one field of that data, or into a derived value. GetDeviceStatus turns the
 * decoded printer errors into a device status.
 */
using System;
using System.Collections;
using BriroVan.Engine.Data;
using KDM.AccessDevice.DeviceController;
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace SyreVo.AccessDevice.Competitor
{
    /// <summary>
    /// The controller of one device behind a ZENVIVIA agent (ZenviviaUsbController): it answers from the device data
    /// that the engine collected, in the ids of the MPS form.
    /// </summary>
    public partial class CompetitorDeviceController
    {
        /// <summary>
        /// Lazy wrapper, so building the controller reads no device data; the load cost falls on
        /// the first GetProperty or GetDeviceStatus call.
        /// </summary>
        private readonly Lazy<ZENVIVIADevice> zenviviaDevice;

        public CompetitorDeviceController(Lazy<ZENVIVIADevice> zenviviaDevice)
        {
            this.zenviviaDevice = zenviviaDevice;
        }

        public object GetProperty(int propID) => GetProperty(propID, null);

        public object GetProperty(int propID, Hashtable additionalParams)
        {
            // This read of Value is what triggers the load on the first call; any exception thrown
            // while loading surfaces from here.
            ZENVIVIADevice device = zenviviaDevice.Value;
            switch (propID)
            {
                // Several ids share one answer: manufacturer and vendor name both return the same
                // field, as do the two model-name ids below.
                case DPROP.KDMPGetDeviceManufacturer:
                case DPROP.KDMPGetDeviceVendorName:
                    return device.Manufacturer;
                case DPROP.KDMPGetDeviceModelName:
                case DPROP.KDMPGetDeviceModelName2:
                    return device.Model;
                case DPROP.KDMPGetDeviceSerialNumber:
                    return device.SerialNumber;
                case DPROP.KDMPGetDeviceMACAddress:
                    return device.MacAddress;
                case DPROP.KDMPGetDeviceDNSHostName:
                    return device.HostName;
                case DPROP.KDMPGetDeviceFirmwareVersion:
                    return device.FirmwareVersion;
                // This id comes from DeviceControllerProperties rather than DPROP, and it is
                // answered with the second firmware version field.
                case DeviceControllerProperties.DEV_ENGINEFIRMWARE:
                    return device.FirmwareVersion2;
                case DPROP.KDMPGetDeviceType:
                    // The device type is a string derived from a flag: ColorCapable true gives
                    // "Color", false gives "Monochrome".
                    return device.ColorCapable ? "Color" : "Monochrome";
                default:
                    // Any id not listed throws rather than returning null, and additionalParams
                    // plays no part in any case.
                    throw new PropertyNotSupportedException(propID);
            }
        }

        public DeviceStatus GetDeviceStatus()
        {
            ZENVIVIADeviceStatus status = zenviviaDevice.Value.DeviceStatus;
            // When the engine collected no status, the result is Unknown; otherwise the decoded
            // printer errors are converted to a DeviceStatus.
            return status == null ? DeviceStatus.Unknown : status.PrinterErrorsDecoded.ToDeviceStatus();
        }

        public void WakeUp()
        {
        }
    }
}
