/*
 * Turns table names, aliases and column names into SQL text for Firebird. Identifiers are wrapped
 * in double quotes by QuoteIdentifier, so the database reads them exactly as written. Aliased
 * columns are built as alias.column, with each part quoted separately. CustomField names are
 * returned exactly as given, without quotes.
 */
using SyreVo.DataAccess.Data.QueryBuildHelper.Builder.Abstract;
using SyreVo.DataAccess.Data.QueryBuildHelper.Models;
using System.Linq;

namespace SyreVo.DataAccess.Data.QueryBuildHelper.Builder.Helpers
{
    class FierbirdQueryClause : IQueryClause
    {
        public string GetAlias(string alias)
        {
            return QuoteIdentifier(alias);
        }

        public string GetField(Field field)
        {
            return QuoteIdentifier(field.Name);
        }

        public string GetField(CustomField field)
        {
            // A null custom field name becomes an empty string rather than null.
            return field.Name ?? "";
        }

        public string GetField(AliasField field)
        {
            return this.GetAlias(field.Alias) + "." + QuoteIdentifier(field.Name);
        }

        public string GetTable(Table table)
        {
            return QuoteIdentifier(table.Name);
        }

        public string GetAlias(Table table)
        {
            return QuoteIdentifier(table.Alias);
        }

        public string GetField(TableColumnPairField pair)
        {
            if (!string.IsNullOrWhiteSpace(pair.Alias))
            {
                return QuoteIdentifier(pair.Column);
            }

            return this.GetAlias(pair.Alias) + "." + QuoteIdentifier(pair.Column);
        }

        public string GetFieldWithooutAlias(TableColumnPairField pair)
        {
            string column = pair.Column ?? "";
            // All returns true for an empty string, so a null or empty column comes back as an
            // empty string; char.IsLetterOrDigit also accepts non-ASCII letters.
            if (column.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '$'))
            {
                return column;
            }

            // Any other character forces quoting, for example order date becomes "order date".
            return QuoteIdentifier(column);
        }

        private static string QuoteIdentifier(string name)
        {
            // Each embedded quote is doubled so the name stays inside one delimited identifier:
            // a"b becomes "a""b", and null becomes an empty pair of quotes.
            return "\"" + (name ?? "").Replace("\"", "\"\"") + "\"";
        }
    }
}
