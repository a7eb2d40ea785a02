/*
 * Two-state flag for an optional device function; NotUsed is 0, so it is the default.
 */
namespace OBROVIK.Utility.DomainModel.Device.OptionalsFunctions
{
    public enum StatusType
    {
        NotUsed,
        Used
    }
}
