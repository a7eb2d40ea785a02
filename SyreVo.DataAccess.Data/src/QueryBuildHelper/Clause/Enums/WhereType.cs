/*
 * Operator joining where conditions; OR is the default value 0.
 */
namespace SyreVo.DataAccess.Data.QueryBuildHelper.Clause.Enums
{
    internal enum WhereType
    {
        OR = 0,
        AND = 1
    }
}
