/*
 * Aliases share values: Locked and Device are both 1, so reading 1 back as text can give either
 * name.
 */
namespace OBROVIK.Utility.DomainModel.Device.Enums
{
    public enum AuthenticateModeValues
    {
        Unlocked = 0,
        Locked = 1,
        Device = 1,
        AdministratorLogin = 2
    }
}
