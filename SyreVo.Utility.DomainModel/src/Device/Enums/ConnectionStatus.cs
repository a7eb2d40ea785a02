/*
 * A two-state device link flag whose default, 0, is Offline.
 */
namespace SyreVo.Utility.DomainModel.Device.Enums
{
    public enum ConnectionStatus
    {
        Offline = 0, 
        Online = 1,
    }
}
