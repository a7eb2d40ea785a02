/*
 * A three-state point indicator whose default is Disabled, 0. None, GreenPoint and GreyPoint alias
 * the three states in order.
 */
namespace SyreVo.Utility.DomainModel.DeviceList.Enums
{
    public enum SinglePointState
    {
        Disabled = 0,
        Available = 1,
        Unavailable = 2,
        None = Disabled,
        GreenPoint = Available,
        GreyPoint = Unavailable
    }
}
