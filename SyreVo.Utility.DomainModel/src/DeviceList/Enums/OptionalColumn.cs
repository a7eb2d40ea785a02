/*
 * Names the optional device list columns: nine distinct values from 0 to 8, followed by aliases so
 * that several spellings resolve to one column. Enum.Parse accepts any alias name and returns the
 * shared value.
 */
using System.ComponentModel.DataAnnotations;
namespace SyreVo.Utility.DomainModel.DeviceList.Enums
{
    public enum OptionalColumn
    {
        CountersResult = 0,

        CountersTime = 1,

        ConsumablesResult = 2,

        ConsumablesTime = 3,

        AlertsResult = 4,

        AlertsTime = 5,

        SnmpSettings = 6,

        SslSettings = 7,

        MACAddress = 8,

        CounterResult = CountersResult,

        ConsumablesPostingResult = CountersResult,

        CountersLastPostingResult = CountersResult,

        CounterResultTime = CountersTime,

        CounterPostingTime = CountersTime,

        CountersPostingTime = CountersTime,

        ConsumableResult = ConsumablesResult,

        AlertsPostingResult = ConsumablesResult,

        ConsumablesLastPostingResult = ConsumablesResult,

        ConsumableResultTime = ConsumablesTime,

        ConsumablesPostingTime = ConsumablesTime,

        LastPostAlertsPostingResult = AlertsResult,

        AlertsLastPostingResult = AlertsResult,

        AlertsResultTime = AlertsTime,

        LastPostAlertsPostingTime = AlertsTime,

        AlertsPostingTime = AlertsTime,

        /// <summary>
        /// Snmp and SnmpVersionSettings equal 6, while UseSsl, SslControlStatus and SecureProtocol
        /// all equal 7.
        /// </summary>
        Snmp = SnmpSettings,

        SnmpVersionSettings = SnmpSettings,

        UseSsl = SslSettings,

        SslControlStatus = SslSettings,

        SecureProtocol = SslSettings,

        /// <summary>
        /// MACAddress, MacAddress and Mac all equal 8, so ToString on 8 may return any of the
        /// three.
        /// </summary>
        MacAddress = MACAddress,

        Mac = MACAddress
    }
}
