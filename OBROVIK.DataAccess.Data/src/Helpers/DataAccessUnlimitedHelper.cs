using OBROVIK.DataAccess.DbController.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace OBROVIK.DataAccess.Data.Helpers
{
    /// <summary>
    /// Builds queries for id lists of any length: the ids are written into the query as literals,
    /// and an IN list longer than the server accepts (Firebird: 1,500 items) is split into several IN lists.
    /// </summary>
    public class DataAccessUnlimitedHelper
    {
        private const int MaxInListSize = 1500;

        private readonly IDbController _dbController;

        public DataAccessUnlimitedHelper(IDbController dbController)
        {
            _dbController = dbController;
        }

        /// <summary>
        /// Replaces "column [NOT] IN (placeholder)" in the query by the ids.
        /// </summary>
        public string GetUnlimitedQuery<T>(IEnumerable<T> ids, string query, string placeholder)
        {
            var literals = ids.Select(ToLiteral).ToList();
            var chunks = new List<string>();
            for (int i = 0; i < literals.Count; i += MaxInListSize)
            {
                chunks.Add(string.Join(",", literals.Skip(i).Take(MaxInListSize)));
            }

            if (chunks.Count == 0)
            {
                chunks.Add("NULL");
            }

            var pattern = new Regex("(?<column>(\"[^\"]+\"\\.)?\"[^\"]+\"|\\w+)\\s+(?<not>NOT\\s+)?IN\\s*\\(\\s*" + Regex.Escape(placeholder) + "\\s*\\)", RegexOptions.IgnoreCase);
            return pattern.Replace(query, match =>
            {
                var column = match.Groups["column"].Value;
                var isNot = match.Groups["not"].Success;
                var parts = chunks.Select(chunk => column + (isNot ? " NOT IN (" : " IN (") + chunk + ")");
                return "(" + string.Join(isNot ? " AND " : " OR ", parts) + ")";
            });
        }

        private static string ToLiteral<T>(T value)
        {
            if (value == null)
            {
                return "NULL";
            }

            if (value is string || value is Guid)
            {
                return "'" + value.ToString().Replace("'", "''") + "'";
            }

            return Convert.ToInt64(value).ToString();
        }
    }
}
