/*
 * Selects which device list to show, with eight distinct values from 0 to 7. The second half of
 * the members alias those values one to one in the same order; for example, NewDevice is
 * OfflineReqistered, 0.
 */
namespace SyreVo.Utility.DomainModel.DeviceList.Enums
{
    public enum DeviceListTypeEnum
    {
        OfflineReqistered = 0,
        Unregistered = 1,
        OnlineRegistered = 2,
        All = 3,
        OfflineRegisteredDordalix = 4,
        OfflineRegisteredOther = 5,
        OnlineRegisteredDordalix = 6,
        OnlineRegisteredOther = 7,
        NewDevice = OfflineReqistered,
        ServerRegistation = Unregistered,
        OnBoardDevice = OnlineRegistered,
        ByFilter = All,
        DatabaseUpload = OfflineRegisteredDordalix,
        DeviceImport = OfflineRegisteredOther,
        ProfileAssignments = OnlineRegisteredDordalix,
        DeviceAssignment = OnlineRegisteredOther
    }
}
