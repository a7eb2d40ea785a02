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

        MACAddress = 8
    }
}
