/*
 * Declares no members, so any value, including the default 0, has no name.
 */
namespace OBROVIK.Utility.DomainModel.Device.Enums
{
    public enum WirelessInfoSecurity
    {

    }
}
