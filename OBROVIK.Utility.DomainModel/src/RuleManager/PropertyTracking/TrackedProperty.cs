/*
 * Tracked properties; TonerInformation is the only member, with value 0.
 */
namespace OBROVIK.Utility.DomainModel.RuleManager.PropertyTracking
{
    public enum TrackedProperty
    {
        TonerInformation
    }
}
