/*
 * Database engine kinds with shared values: None/Undefined 0, Internal/Firebird/FirebirdSql 1,
 * FirebirdEmbedded/Embedded 2, External 3, MsSql/SqlServer 4.
 */
namespace OBROVIK.Utility.DomainModel.SystemConfiguration.Enums
{
    public enum DatabaseType
    {
        None = 0,
        Undefined = 0,
        Internal = 1,
        Firebird = 1,
        FirebirdSql = 1,
        FirebirdEmbedded = 2,
        Embedded = 2,
        External = 3,
        MsSql = 4,
        SqlServer = 4
    }
}
