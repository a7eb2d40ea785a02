/*
 * Lists the device list sort keys. The distinct values skip 6, running from 0 to 5 and then 7 to
 * 21, and aliases follow them.
 */
using System.ComponentModel.DataAnnotations;
namespace SyreVo.Utility.DomainModel.DeviceList.Enums
{
    public enum SortColumn
    {
        ModelName = 0,

        HostName = 1,

        IpAddress = 2,

        VendorName = 3,

        MacAddress = 4,

        GroupName = 5,

        /// <summary>
        /// The values continue at 7 after GroupName 5, so casting 6 gives an unnamed SortColumn,
        /// and Enum.IsDefined returns false for it.
        /// </summary>
        ConnectionStatus = 7,

        ConnectionType = 8,

        RegistrationStatus = 9,

        RegistrationType = 10,

        CountersResult = 11,

        CountersTime = 12,

        ConsumablesResult = 13,

        ConsumablesTime = 14,

        AlertsResult = 15,

        AlertsTime = 16,

        SnmpSettings = 17,

        SslSettings = 18,

        SerialNumber = 19,

        WsdConnection = 20,

        RegistrationError = 21,

        /// <summary>
        /// Each alias takes the value of the member it names; for example, Ip is 2 and Mac is 4, so
        /// they sort by the same key as those members.
        /// </summary>
        Ip = IpAddress,

        Manufacturer = VendorName,

        Mac = MacAddress,

        Group = GroupName,

        RegisterationStatus = ConnectionStatus,

        DeviceRegistered = RegistrationStatus,

        ConsumablesPostingResult = CountersResult,

        ConsumablesPostingTime = CountersTime,

        AlertsPostingResult = ConsumablesResult,

        AlertsPostingTime = ConsumablesTime,

        LastPostAlertsPostingResult = AlertsResult,

        LastPostAlertsPostingTime = AlertsTime,

        Snmp = SnmpSettings,

        SSLControlStatus = SslSettings,

        RegistrationMethod = WsdConnection
    }
}
