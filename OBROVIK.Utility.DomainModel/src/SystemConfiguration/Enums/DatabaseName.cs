/*
 * Database names: GWDB, Syrevo and DOTNETDATAGW are aliases of 0, and Firebird is 1.
 */
namespace OBROVIK.Utility.DomainModel.SystemConfiguration.Enums
{
    public enum DatabaseName
    {
        GWDB = 0,
        Syrevo = 0,
        DOTNETDATAGW = 0,
        Firebird = 1
    }
}
