/*
 * Declares how a clause renders each kind of query-model field, table and alias to text, with one
 * overload per model type.
 */
using SyreVo.DataAccess.Data.QueryBuildHelper.Models;

namespace SyreVo.DataAccess.Data.QueryBuildHelper.Builder.Abstract
{
    internal interface IQueryClause
    {
        string GetField(Field field);

        string GetField(AliasField field);

        string GetField(CustomField field);

        string GetTable(Table table);

        string GetAlias(string alias);

        string GetAlias(Table table);

        string GetField(TableColumnPairField field);

        string GetFieldWithooutAlias(TableColumnPairField pair);
    }
}
