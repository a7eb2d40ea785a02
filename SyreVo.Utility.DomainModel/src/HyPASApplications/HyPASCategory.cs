/*
 * Categories a HyPAS application can be filed under, including Unknown and Other for anything that
 * does not fit.
 */
namespace OBROVIK.Utility.DomainModel.HyPASApplications
{
    public enum HyPASCategory
    {
        Copy,
        Scan,
        Print,
        Link,
        Tool,
        Fax,
        Unknown,
        Administration,
        Management,
        Utility,
        Dispatcher,
        Other
    }
}
