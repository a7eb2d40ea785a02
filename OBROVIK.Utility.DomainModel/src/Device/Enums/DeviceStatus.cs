namespace OBROVIK.Utility.DomainModel.Device.Enums
{
    /// <summary>State of a device as the device controllers report it and the gateway stores it.</summary>
    public enum DeviceStatus
    {
        Unknown = 0,
        Normal = 1,
        Ready = 1,
        READY = 1,
        JOB = 2,
        SLEEP = 3,
        PRINTER_SLEEP = 4,
        SCANNER_SLEEP = 5,
        AUTHENTICATION = 6,
        OTHER = 7,
        LowToner = 8,
        LowPaper = 9,
        AddToner = 10,
        AddPaper = 11,
        PaperJam = 12,
        CoverOpen = 13,
        CallService = 14,
        AnyError = 15,
        Offline = 16,
        NotConnected = 17,
        OfflineNotRegisteredDA = 18,
        OfflineDisconnected = 19,
        OfflineConnecting = 20
    }
}
