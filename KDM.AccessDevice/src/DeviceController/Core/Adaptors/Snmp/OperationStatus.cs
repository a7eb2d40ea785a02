namespace KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp
{
    /// <summary>Outcome of one SNMP request.</summary>
    public enum OperationStatus
    {
        Success,
        AuthenticationFailed,
        Error
    }
}
