/*
 * On or off state of a HyPAS application, with Inactive as 0 and Active as 1.
 */
namespace OBROVIK.Utility.DomainModel.HyPASApplications
{
    public enum HyPASStatus
    {
        Inactive,
        Active
    }
}
