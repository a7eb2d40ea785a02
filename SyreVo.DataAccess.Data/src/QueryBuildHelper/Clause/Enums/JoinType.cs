/*
 * Join kinds for the query builder, numbered 0 to 3.
 */
namespace SyreVo.DataAccess.Data.QueryBuildHelper.Clause.Enums
{
    internal enum JoinType
    {
        Inner = 0,
        Left = 1,
        Right = 2,
        Full = 3
    }
}
