/*
 * Sort direction for ordering; ASC is the default value 0.
 */
namespace SyreVo.DataAccess.Data.QueryBuildHelper.Clause.Enums
{
    internal enum OrderType
    {
        ASC = 0,
        DESC = 1
    }
}
