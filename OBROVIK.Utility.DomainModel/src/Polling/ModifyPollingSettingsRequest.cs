namespace OBROVIK.Utility.DomainModel.Polling
{
    /// <summary>Polling intervals (minutes) set through the polling service's "settings" route.</summary>
    public class ModifyPollingSettingsRequest
    {
        public int AlertsFrequency { get; set; }

        public int CounterFrequency { get; set; }

        public int TonerLevelFrequency { get; set; }

        public int DeviceInformationFrequency { get; set; }

        public int UsbDeviceInfoFreq { get; set; }
    }
}
