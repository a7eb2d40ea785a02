/*
 * A table plus one of its columns. The column-only constructor marks the pair as an alias, with no
 * table name or table alias.
 */
namespace SyreVo.DataAccess.Data.QueryBuildHelper.Models
{
    class TableColumnPairField : Table
    {
        public string Column { get; }

        public bool IsAlias { get; }

        public TableColumnPairField(string tableName, string column) : base(tableName) => Column = column;

        public TableColumnPairField(string column)
        {
            Column = column;
            IsAlias = true;
        }

        public override string ToString()
        {
            // A null Name renders as empty, so an alias-only pair prints as ".column".
            return $"{Name}.{Column}";
        }
    }
}
