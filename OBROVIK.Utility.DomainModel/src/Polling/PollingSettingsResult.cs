namespace OBROVIK.Utility.DomainModel.Polling
{
    /// <summary>Polling intervals (minutes) read from the polling service's "settings" route.</summary>
    public class PollingSettingsResult
    {
        public int AlertsFrequency { get; set; }

        public int CounterFrequency { get; set; }

        public int TonerLevelFrequency { get; set; }

        public int DeviceInformationFrequency { get; set; }

        public int UsbDeviceInfoFreq { get; set; }
    }
}
