namespace OBROVIK.Utility.DomainModel.DeviceController.Enum
{
    /// <summary>SNMP protocol version of a device connection (v1, v2c, v3).</summary>
    public enum ProtocolVersion
    {
        V1 = 0,
        V2C = 1,
        V1V2 = 1,
        V3 = 3,
        SnmpV3 = 3,
        SNMPV3 = 3
    }
}
