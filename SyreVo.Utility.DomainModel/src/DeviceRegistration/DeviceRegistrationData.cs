/*
 * Gathers what is registered for one device as settable properties with no behaviour: base info,
 * firmware, network, memory, option units, scanners, toners and supported feature lists. No list
 * is initialised, so each stays null until assigned.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Device;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    public class DeviceRegistrationData
    {
        public DeviceRegistrationBaseInfo BaseInfo { get; set; }

        public DeviceFirmware Firmware { get; set; }

        public NetworkInfo NetworkInfo { get; set; }

        public DeviceMemory Memory { get; set; }

        public FieryOptionInfo FieryInfo { get; set; }

        /// <summary>
        /// Plain bool, so an unset value reads as false.
        /// </summary>
        public bool SupportWsdl { get; set; }

        public List<InputOptionUnit> InputOptionUnits { get; set; }

        public List<OutputOptionUnit> OutputOptionUnits { get; set; }

        public List<ScannerInfo> ScannerInfo { get; set; }

        public List<TonerInfo> Toners { get; set; }

        /// <summary>
        /// This and the other int lists carry raw numbers, not an enum type.
        /// </summary>
        public List<int> SupportedPolicyManagerFunctions { get; set; }

        public List<OptionSnInfo> OptionSerialNumberInfo { get; set; }

        public List<int> SupportedRemoteMaintenanceFeatures { get; set; }

        public List<int> UsbDevicesInfo { get; set; }

        public List<DefaultUnit> DefaultUnits { get; set; }

        public List<EmulationInfo> EmulationInfo { get; set; }
    }
}
