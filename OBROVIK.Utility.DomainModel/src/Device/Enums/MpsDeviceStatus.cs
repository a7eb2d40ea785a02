/*
 * Four device states with implicit values 0 to 3, so Authentication is the default.
 */
namespace OBROVIK.Utility.DomainModel.Device.Enums
{
    public enum MpsDeviceStatus
    {
        Authentication,
        Ready,
        Job,
        Sleep
    }
}
