/*
 * Program type of a HyPAS application, where Unknown is 0, Local is 2, Global is 3, and 1 is
 * unused.
 */
namespace OBROVIK.Utility.DomainModel.HyPASApplications
{
    public enum HyPASProgramType
    {
        Unknown,
        Local = 2,
        Global = 3
    }
}
